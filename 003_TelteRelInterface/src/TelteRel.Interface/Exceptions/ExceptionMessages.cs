namespace TelteRel.Interface.Exceptions
{
	public static class ExceptionMessages
	{
		public const string PASSED_ARRAY_CONTAINING_POSITION_DATA_IS_NULL = "Passed array containing position data is null.";
		public const string PASSED_ARRAY_CONTAINING_NORMAL_DATA_IS_NULL = "Passed array containing normal data is null.";
		public const string PASSED_ARRAY_CONTAINING_VALUE_DATA_IS_NULL = "Passed array containing value data is null.";
		public const string PASSED_ARRAY_CONTAINING_INDICE_DATA_IS_NULL = "Passed array containing index data is null.";
		public const string PASSED_ARRAY_CONTAINING_VERTEX_MASKS_IS_NULL = "Passed array containing vertex masks is null.";
		public const string DATA_ARRAYS_LENGTH_IS_NOT_EQUAL = "Data arrays have different lengths.";
	}
}
