using System;
using System.Collections.Generic;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Interaction;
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
