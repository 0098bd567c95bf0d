/*
 * Callbacks for collection changes; the in modifier makes the listener contravariant, so one for a
 * base type accepts lists of derived items.
 */
using System.Collections.Generic;

namespace TelteRel.Interface.CameraView
{
	public interface ICollectionChangedListener<in T>
	{
		void ItemsAdded( IReadOnlyList<T> newItems );
		void BeforeItemsRemove( IReadOnlyList<T> itemsForRemoving );
		void ItemsClearedAndAdded( IReadOnlyList<T> oldItems, IReadOnlyList<T> newItems, bool wasSourceChanged );
		void ItemsInCollectionReplaced( IReadOnlyList<T> oldItems, IReadOnlyList<T> newItems );
	}
}
