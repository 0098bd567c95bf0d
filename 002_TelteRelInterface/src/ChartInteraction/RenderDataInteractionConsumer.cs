/*
 * Routes chart mouse events to the interactor of the render data under the cursor, and tracks
 * which render data that is. Each forwarded event goes through TryInvokeInteraction, which calls
 * the current pick's interactor and then may re-resolve the pick through UpdatePickData.
 * UpdatePickData reads the pick map, through the picking strategy if one is set, and sends
 * MouseLeave to the old interactor and MouseEnter to the new one when the pick changes. The
 * currentPickData field is the state that all handlers share.
 */
using System.Buffers;
using TelteRel.Core.BaseTypes.BaseUtilTypes.Debug;
using TelteRel.Core.DataManagement;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using TelteRel.Interface.Interaction.RenderDataInteraction;

namespace ChartInteraction;

/// <summary>
/// Consumes interaction events for <see cref="IRenderData"/>.
/// </summary>
internal sealed class PickingEventListener : IEventListener {
    /// <summary>
    /// Lets one dispatch routine call any of the interactor's mouse methods.
    /// </summary>
    delegate void InteractorAction(IInteractor interactor, PickData pickData, IChartEventArg chartEventArg);

    static InteractorAction MouseDownAction => (interactor, data, arg) => interactor.MouseDown(data, arg);
    static InteractorAction MouseUpAction => (interactor, data, arg) => interactor.MouseUp(data, arg);
    static InteractorAction MouseMoveAction => (interactor, data, arg) => interactor.MouseMove(data, arg);
    static InteractorAction DoubleClickAction => (interactor, data, arg) => interactor.DoubleClick(data, arg);
    static InteractorAction MouseWheelAction => (interactor, data, arg) => interactor.MouseWheel(data, arg);

    /// <summary>
    /// When null, GetPickData reads the pick map directly instead.
    /// </summary>
    IPickingStrategy pickingStrategy;
    public IPickingStrategy GetPickingStrategy(){return pickingStrategy;}
    public void SetPickingStrategy(IPickingStrategy b){pickingStrategy=b;}

    /// <summary>
    /// When false, GetPickData returns null, so the next update clears the current pick and sends
    /// MouseLeave to its interactor.
    /// </summary>
    bool isEnabled;
    public bool GetIsEnabled(){return isEnabled;}
    public void SetIsEnabled(bool b){isEnabled=b;}

    readonly IPickmapOwner pickmapOwner;
    /// <summary>
    /// Render data found under the cursor at the last update; null when nothing is picked.
    /// </summary>
    PickData? currentPickData;

    /// <summary>
    /// Initializes a new instance of the <see cref="PickingEventListener"/> class.
    /// </summary>
    /// <param name="pickmapOwner"></param>
    public PickingEventListener(IPickmapOwner pickmapOwner) {
        isEnabled = true;
        this.pickmapOwner = pickmapOwner;
    }

    void TryInvokeInteraction(IChartEventArg chartEventArg, InteractorAction invocator) {
        // While captured, the event goes to the captured pick's interactor even if the cursor has
        // left it; once the interactor releases capture, the pick is resolved again.
        if (chartEventArg.IsCaptured) {
            IInteractor interactor = currentPickData.Value.RenderData.Interactor;
            if (interactor != null)
                invocator(interactor, currentPickData.Value, chartEventArg);
               
            if (!chartEventArg.IsCaptured) 
                UpdatePickData(chartEventArg);
        }
        else {
            IInteractor interactor = currentPickData?.RenderData.Interactor;
            if (interactor != null)
                invocator(interactor, currentPickData.Value, chartEventArg);

            // Without capture, only a move resolves the pick again, after the interactor has seen
            // the event with the old pick.
            if (chartEventArg.IsCaptured == false)
                if (invocator == MouseMoveAction)
                    UpdatePickData(chartEventArg);
        }
    }
    
    void UpdatePickData(IChartEventArg chartEventArg) {
        PickData? newData = GetPickData(chartEventArg.InteractorEventArg.PixelLocation);

        // Nullable Equals is true when both are empty or both hold equal values, so an unchanged
        // pick sends no leave and enter pair.
        if (currentPickData.Equals(newData))
            return;

        // Leave is sent before the field changes and enter after it, so each interactor gets its
        // own pick data.
        currentPickData?.RenderData.Interactor?.MouseLeave(currentPickData.Value, chartEventArg);
        currentPickData = newData;
        currentPickData?.RenderData.Interactor?.MouseEnter(currentPickData.Value, chartEventArg);
    }

    PickData? GetPickData(Vector2Int location) {
        if (GetIsEnabled()){
            IPickMap pickmap = pickmapOwner.GetPickMap();
            if(GetPickingStrategy()==null) return pickmap.TryGetPickData(location, out bool _);
            return GetPickingStrategy().SelectData(location,pickmap);
        }
        return null;
    }


    void IEventListener.MouseDown(IChartEventArg chartEventArg) {
        TryInvokeInteraction(chartEventArg, MouseDownAction);
    }

    void IEventListener.MouseUp(IChartEventArg chartEventArg) {
        TryInvokeInteraction(chartEventArg, MouseUpAction);
    }

    void IEventListener.MouseMove(IChartEventArg chartEventArg) {
        TryInvokeInteraction(chartEventArg, MouseMoveAction);
    }

    void IEventListener.MouseWheel(IChartEventArg chartEventArg) {
        TryInvokeInteraction(chartEventArg, MouseWheelAction);
    }


    void IEventListener.KeyDown(IChartEventArg chartEventArg) { }

    void IEventListener.KeyUp(IChartEventArg chartEventArg) { }

    void IEventListener.MouseEnter(IChartEventArg chartEventArg) { }

    /// <summary>
    /// Leaving the chart resolves the pick at the event's location; this is skipped while captured
    /// so the capture holds.
    /// </summary>
    void IEventListener.MouseLeave(IChartEventArg chartEventArg) {
        if (!chartEventArg.IsCaptured)
            UpdatePickData(chartEventArg);
    }

    void IEventListener.MouseDoubleClick(IChartEventArg chartEventArg) {
        TryInvokeInteraction(chartEventArg, DoubleClickAction);
    }

    /// <summary>
    /// Updates the pick only when the cursor is on the chart and no interactor has captured input.
    /// </summary>
    public void HandleCursorOverChart(IChartEventArg chartEventArg) {
        if (!chartEventArg.IsCaptured && chartEventArg.InteractorEventArg.IsCursorOnChart)
            UpdatePickData(chartEventArg);
    }

    void LogPickData(string message, PickData? newData){
        DebugHelper.Message(message + ") " + (newData.HasValue ? newData.Value.RenderData.GetType().Name + "  " + (newData.Value.RenderData.Interactor == null ? "NULL" : newData.Value.RenderData.Interactor.ToString()) : "NULL"));
    }
}
