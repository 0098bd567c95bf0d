namespace TelteRel.Interface
{
	internal static class Messages
	{
		public const string Equals_RangeLegend = "Range from {0}, count {1}";
		public const string Equals_InvalidNumberOfParallelProcesses = "The number of parallel processes must be positive.";
		public const string Equals_PointCountIsNonPlussive = "The point count must be positive.";
		public const string Equals_RangesAreNull = "The ranges are null.";
		public const string Equals_RangesAreEmpty = "The ranges are empty.";
		public const string Equals_ProcessorIsNull = "The processor is null.";
		public const string Equals_OutputIsSmallerThanVertex = "The output array is smaller than the vertex array.";
		public const string Equals_IndicesPassedAsNull = "The indices are null.";
		public const string Equals_IndicesPassedAsEmptyArray = "The indices are an empty array.";
		public const string Equals_IndicesPassedArrayLengthMod3Unequal = "The length of the index array is not a multiple of 3.";
		public const string Equals_VertexArrayIsNull = "The vertex array is null.";
		public const string Equals_VertexArrayIsEmpty = "The vertex array is empty.";
	}
}
