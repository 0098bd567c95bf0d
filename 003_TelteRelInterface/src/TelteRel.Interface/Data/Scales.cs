using System;
using TelteRel.Interface.AxesData.Common;

namespace TelteRel.Interface.Data
{
	public struct Scales
	{
		public static readonly Scales Linear = new Scales();

		public DataScale X;
		public DataScale Y;
		public DataScale Z;

		public DataScale this[int index]
		{
			get
			{
				switch (index)
				{
					case 0:
						return X;
					case 1:
						return Y;
					case 2:
						return Z;
					default:
						throw new ArgumentOutOfRangeException(nameof(index));
				}
			}
		}

		public bool Equals(in Scales other)
		{
			return X == other.X && Y == other.Y && Z == other.Z;
		}
	}
}
