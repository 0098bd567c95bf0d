/*
 * Routes mouse enter and leave to derived hooks and sets the cursor after each hook runs:
 * InsideCursorType on entering, the arrow on leaving. Down, up and move are abstract, double-click
 * is an overridable no-op, and the wheel is ignored.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Interaction.RenderDataInteraction {
  public abstract class BaseEnterLeaveInteractor:IInteractor {
    /// <summary>
    /// Applied on every MouseEnter; it keeps its default value unless a derived class assigns it.
    /// </summary>
    protected CursorType InsideCursorType;

    protected abstract void OnEntering(PickData pickData,IChartEventArg arg);
    protected abstract void OnLeaving(PickData pickData,IChartEventArg arg);

    public abstract void MouseDown(PickData pickData,IChartEventArg arg);
    public abstract void MouseUp(PickData pickData,IChartEventArg args);
    public abstract void MouseMove(PickData pickData,IChartEventArg arg);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MouseLeave(PickData pickData,IChartEventArg arg) {
      OnLeaving(pickData,arg);
      arg.InteractorEventArg.CursorType=CursorType.Arrow;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MouseEnter(PickData pickData,IChartEventArg arg) {
      OnEntering(pickData,arg);
      arg.InteractorEventArg.CursorType=InsideCursorType;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void DoubleClick(PickData pickData,IChartEventArg args) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MouseWheel(PickData pickData,IChartEventArg arg) { }
  }
}
