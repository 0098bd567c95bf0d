using System;

namespace TelteRel.Core.BaseTypes
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ChartTypesRestrationAttribute : Attribute
	{
		public Type Type { get; }

		public ChartTypesRestrationAttribute(Type type)
		{
			Type = type;
		}
	}
}
