namespace TelteRel.Interface
{
    /// <summary>
    /// Executor receives part index and range of index processing
    /// </summary>
    internal delegate void RangeExecutor( int partIndex, int rangeStartIndex, int rangeLength );
}
