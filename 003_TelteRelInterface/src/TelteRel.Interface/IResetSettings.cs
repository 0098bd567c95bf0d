namespace TelteRel.Interface
{
    /// <summary>
    /// Provides source set of relations data-collection-sourcedata. 
    /// </summary>
    internal interface IResetSettings
    {
        /// <summary>
        /// Internal, so only this assembly can implement or use it.
        /// </summary>
        bool ResetOnDataChanged { get; }
        bool ResetOnCollectionChanged { get; }
        bool ResetOnDataSourceChanged { get; }
    }
}
