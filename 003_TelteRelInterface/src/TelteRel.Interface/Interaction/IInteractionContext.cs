namespace TelteRel.Interface.Interaction
{
  /// <summary>
  /// IInteractionContext is designed to catch mouse events sequences,
  /// like Drag, Region Selection, Rotation etc.
  /// Use IInteractionContext.Captured to force mouse events to go into this context
  /// MouseUp event will not be sent if the context is invalidated before its call
  /// </summary>
  public interface IInteractionContext
  {
    /// <summary>
    /// StarProcessing starts a sequence, Move repeats during it, and StopWork ends it.
    /// </summary>
    void StarProcessing( InteractorEventArg interactorEventArg );

    void Move( IChartEventArg arg );

    /// <summary>
    /// Invalidates context
    /// </summary>
    /// <param name="arg">mouse up event</param>
    void StopWork( IChartEventArg arg );
  }
}
