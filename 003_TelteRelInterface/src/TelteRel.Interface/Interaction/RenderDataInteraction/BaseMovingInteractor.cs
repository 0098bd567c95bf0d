/*
 * Drag base class. A press that matches MouseClickMask starts a drag. Each move during the drag
 * captures the pointer and calls OnMove. A release ends the drag and releases the capture. The
 * previous pixel and relative locations are kept, so OnMove and GetDeltaAlongVector can compare
 * the current event with the one before it.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction.RenderDataInteraction {
  public abstract class BaseMovingInteractor:BaseEnterLeaveInteractor {
    protected bool IsOnInteraction { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
    protected Vector2Int PrevMouseLocation { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }
    protected Vector2F PrevRelativeLocation { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

    /// <summary>
    /// Every button in this mask must be down together to start a drag; the default is the left
    /// button.
    /// </summary>
    public MouseMask MouseClickMask;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected BaseMovingInteractor() {
      MouseClickMask=MouseMask.Left;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void MouseMove(PickData pickData,IChartEventArg arg) {
      if (!IsOnInteraction) return;
      arg.Capture();
      // OnMove runs before the previous locations are updated, so inside it they still hold the
      // values from the last event.
      OnMove(pickData,arg);
      PrevMouseLocation=arg.InteractorEventArg.PixelLocation;
      PrevRelativeLocation=arg.InteractorEventArg.RelativeLocation;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void MouseDown(PickData pickData,IChartEventArg arg) {
      // Bitwise test that all of MouseClickMask is pressed: with the mask Left, a press reporting
      // Left|Right starts a drag, but Right alone does not.
      if ((arg.InteractorEventArg.MouseMask&MouseClickMask)==MouseClickMask) {
        PrevMouseLocation=arg.InteractorEventArg.PixelLocation;
        PrevRelativeLocation=arg.InteractorEventArg.RelativeLocation;
        OnStartInteraction(pickData,arg);
        IsOnInteraction=true;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void MouseUp(PickData pickData,IChartEventArg arg) {
      // Ends the drag once the reported buttons no longer include all of MouseClickMask.
      if ((arg.InteractorEventArg.MouseMask&MouseClickMask)!=MouseClickMask) {
        OnFinishInteraction(pickData,arg);
        IsOnInteraction=false;
        arg.Release();
      }
    }

    protected abstract void OnMove(PickData pickData,IChartEventArg arg);

    protected abstract void OnStartInteraction(PickData pickData,IChartEventArg arg);

    protected abstract void OnFinishInteraction(PickData pickData,IChartEventArg arg);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnEntering(PickData pickData,IChartEventArg arg) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLeaving(PickData pickData,IChartEventArg arg) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3F GetDeltaAlongVector(Vector3F dataCenter,IChartEventArg chartEventArg) {
      // Both points lie on the look-at plane through dataCenter. Each crossing must exist, because
      // a null result throws on Value.
      var start=chartEventArg.CrossWithLookAtPlane(PrevRelativeLocation,dataCenter,out _)!.Value;
      var end=chartEventArg.CrossWithLookAtPlane(chartEventArg.InteractorEventArg.RelativeLocation,dataCenter,out _)!.Value;
      return end-start;
    }
  }
}
