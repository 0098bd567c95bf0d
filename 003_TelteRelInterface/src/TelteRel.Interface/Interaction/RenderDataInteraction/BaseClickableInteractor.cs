/*
 * Enter/leave interactor that records which mouse buttons were down at the latest MouseDown and
 * exposes them to derived classes through LastMouseDownMask. Move, enter and leave do nothing
 * here, and MouseUp is left for subclasses.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Interaction.RenderDataInteraction {
  public abstract class BaseClickableInteractor:BaseEnterLeaveInteractor {
    protected MouseMask LastMouseDownMask { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void MouseDown(PickData pickData,IChartEventArg arg) {
      LastMouseDownMask=arg.InteractorEventArg.MouseMask;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void MouseMove(PickData pickData,IChartEventArg arg) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnEntering(PickData pickData,IChartEventArg chartEventArg) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnLeaving(PickData pickData,IChartEventArg chartEventArg) {
    }
  }
}
