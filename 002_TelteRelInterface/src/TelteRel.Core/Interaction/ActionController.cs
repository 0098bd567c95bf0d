using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
using CameraChartEvents;
using ChartInteraction;
using InteractionBindings;
using InteractionListeners;
using ViewArea;

namespace TelteRel.Core.Interaction
{
	public class ActionController : IActionController
	{
		private const int PickingPriority = int.MinValue;

		private const int ChartPriority = int.MaxValue;

		private readonly SortedDictionary<int, IEventListener> listeners;

		private readonly PickingEventListener pickingEventListener;

		private readonly InteractionResolver interactionResolver;

		private readonly CameraChartEventArg chartEventArg;

		private IEventListener capturingListener;

		internal ActionController(
			ChartEventListener chartEventListener,
			PickingContext pickingContext,
			Func<Vector2F, Vector2F> mapFromClipSpace,
			ContextView contextView,
			ViewAreaInfo viewAreaInfo,
			DataPresentationCore dataPresentationCore,
			InteractionResolver interactionResolver)
		{
			this.interactionResolver = interactionResolver;
			chartEventArg = new CameraChartEventArg(mapFromClipSpace, contextView, viewAreaInfo, dataPresentationCore);
			pickingEventListener = new PickingEventListener(pickingContext);
			listeners = new SortedDictionary<int, IEventListener>
			{
				{ PickingPriority, pickingEventListener },
				{ ChartPriority, chartEventListener }
			};
		}

		public IPickingStrategy InteractionPickingStrategy
		{
			get => pickingEventListener.GetPickingStrategy();
			set => pickingEventListener.SetPickingStrategy(value);
		}

		public bool IsRenderDataInteractionEnabled
		{
			get => pickingEventListener.GetIsEnabled();
			set => pickingEventListener.SetIsEnabled(value);
		}

		public IInterctionResolver InteractionResolver => interactionResolver;

		public void RegisterHandler(int priority, IEventListener listener)
		{
			listeners.Add(priority, listener);
		}

		public void MouseDown(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseDown(e));

		public void MouseUp(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseUp(e));

		public void MouseMove(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseMove(e));

		public void MouseEnter(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseEnter(e));

		public void MouseLeave(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseLeave(e));

		public void MouseDoubleClick(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseDoubleClick(e));

		public void MouseWheel(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.MouseWheel(e));

		public void KeyDown(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.KeyDown(e));

		public void KeyUp(ref InteractorEventArg arg) => Dispatch(ref arg, (listener, e) => listener.KeyUp(e));

		private void Dispatch(ref InteractorEventArg arg, Action<IEventListener, IChartEventArg> action)
		{
			chartEventArg.interactorEventArg = arg;
			foreach (var listener in capturingListener != null ? new[] { capturingListener } : listeners.Values.ToArray())
			{
				action(listener, chartEventArg);
				capturingListener = chartEventArg.IsCaptured ? listener : null;
				if (capturingListener != null)
				{
					break;
				}
			}
			arg = chartEventArg.interactorEventArg;
		}

		public bool RemoveHandler(IEventListener eventsListener)
		{
			foreach (var pair in listeners)
			{
				if (pair.Value == eventsListener)
				{
					return listeners.Remove(pair.Key);
				}
			}
			return false;
		}
	}
}
