using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace TelteRel.Core.BaseTypes.BaseUtilTypes
{
	public abstract class CollectionTracker<T> : IDisposable
	{
		private readonly IEnumerable<T> collection;

		private readonly INotifyCollectionChanged notifyingCollection;

		protected CollectionTracker(IEnumerable<T> collectionToTrack)
		{
			collection = collectionToTrack;
			notifyingCollection = collectionToTrack as INotifyCollectionChanged;
		}

		protected abstract void ItemAdded(T item);

		protected abstract void ItemRemoved(T item);

		protected abstract void ClearAll();

		protected virtual void CollectionChangesFinished()
		{
		}

		protected void OnInitialized()
		{
			foreach (T item in collection)
			{
				ItemAdded(item);
			}

			if (notifyingCollection != null)
			{
				notifyingCollection.CollectionChanged += OnCollectionChanged;
			}
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					AddItems(e.NewItems);
					break;
				case NotifyCollectionChangedAction.Remove:
					RemoveItems(e.OldItems);
					break;
				case NotifyCollectionChangedAction.Replace:
					RemoveItems(e.OldItems);
					AddItems(e.NewItems);
					break;
				case NotifyCollectionChangedAction.Reset:
					ClearAll();
					foreach (T item in collection)
					{
						ItemAdded(item);
					}
					break;
			}

			CollectionChangesFinished();
		}

		private void AddItems(IList items)
		{
			foreach (T item in items)
			{
				ItemAdded(item);
			}
		}

		private void RemoveItems(IList items)
		{
			foreach (T item in items)
			{
				ItemRemoved(item);
			}
		}

		public virtual void Dispose()
		{
			if (notifyingCollection != null)
			{
				notifyingCollection.CollectionChanged -= OnCollectionChanged;
			}
		}
	}
}
