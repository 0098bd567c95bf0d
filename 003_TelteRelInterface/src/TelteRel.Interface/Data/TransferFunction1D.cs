using System;

namespace TelteRel.Interface.Data
{
	public class TransferFunction1D
	{
		private float[] positions;
		private float[] values;

		public event EventHandler Changed;

		public TransferFunction1D(float[] positions, float[] values)
		{
			this.positions = positions;
			this.values = values;
		}

		public float SampleLinear(float position)
		{
			if (positions.Length == 0)
			{
				return 0;
			}

			if (position <= positions[0])
			{
				return values[0];
			}

			for (var i = 1; i < positions.Length; i++)
			{
				if (position <= positions[i])
				{
					var t = (position - positions[i - 1]) / (positions[i] - positions[i - 1]);
					return values[i - 1] + (values[i] - values[i - 1]) * t;
				}
			}

			return values[values.Length - 1];
		}

		public TransferFunction1D Clone()
		{
			return new TransferFunction1D((float[])positions.Clone(), (float[])values.Clone());
		}
	}
}
