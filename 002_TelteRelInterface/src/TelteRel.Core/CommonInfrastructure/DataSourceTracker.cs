using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;

namespace TelteRel.Core.CommonInfrastructure
{
	/// <summary>
	/// Keeps a private copy of the data source's items as T and forwards every change to the
	/// registered listeners. Items wraps the private list, so incremental updates show through
	/// Items without a new wrapper.
	/// </summary>
	public class DataSourceTracker<T> : IDataSourceOwner, IDisposable where T : class
	{
		/// <summary>
		/// Shared by all trackers of the same T, so Items is never null, even when DataSource is
		/// null.
		/// </summary>
		private static readonly ReadOnlyCollection<T> EmptyReadOnlyCollection = new ReadOnlyCollection<T>(new T[0]);
		private readonly HashSet<ICollectionChangedListener<T>> _changedListenerSet;
		private object _dataSource;
		private ReadOnlyCollection<T> _items;
		private List<T> _privateItemsList;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSourceTracker()
		{
			this._changedListenerSet = new HashSet<ICollectionChangedListener<T>>();
			this._items = EmptyReadOnlyCollection;
		}

		/// <summary>
		/// Set and get value can be on any type of collection that can be a candidate for data source
		/// There are 3 types of acceptable collection, in order to extract T type value from it
		/// <list type="number">
		/// <item>
		/// <see cref="IEnumerable" />
		/// <para>
		/// Extract T value by iterate through IEnumerable<b></b> and cast them to T.
		/// If any value can not be cast then throw ArgumentException
		/// </para>
		/// </item>
		/// <item>
		/// <see cref="IListSource" />
		/// <para>
		/// Same as above but first extract IEnumerable from IListSource<b></b> and then do the above procedure.
		/// &lt;Return null if IListSource have no underling IEnumerable&gt;
		/// </para>
		/// </item>
		/// <item>
		/// <see cref="T" />
		/// <para>
		/// If the object itself is T type instance, then it just add it to a new list.
		/// </para>
		/// </item>
		/// </list>
		/// </summary>
		public object DataSource 
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => this._dataSource;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => this.SetDataSource(value);
		}

		public IReadOnlyList<T> Items
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => this._items;
		}

		/// <summary>
		/// Can be used as destructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Clears only the listeners. Later change events still update Items but reach no
			// listener.
			this._changedListenerSet.Clear();
		}

		/// <summary>
		/// It must be called for each camera listening
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddListener(ICollectionChangedListener<T> listener)
		{
			// Listeners are kept in a set. Adding the same listener twice still notifies it once,
			// and one Remove drops it.
			this._changedListenerSet.Add(listener ?? throw new NullReferenceException("Failed to add null listen"));
		}

		/// <summary>
		/// Use this for removing all listen before your camera is removed
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveListener(ICollectionChangedListener<T> listener)
		{
			this._changedListenerSet.Remove(listener ?? throw new NullReferenceException("Failed to remove null listen"));
		}

		/// <summary>
		/// See <see cref="DataSource" />
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetDataSource(object value)
		{
			// Reference comparison, so assigning the same instance again raises no
			// ItemsClearedAndAdded. A Reset event is what refreshes an unchanged source.
			if (this._dataSource == value)
			{
				return;
			}
			
			// Unsubscribe from the old source first, or it would keep feeding changes into the new
			// item list.
			this.StopListending(this._dataSource);

			this._dataSource = value;
			
			this.StartListending(value);

			this.ClearAndSetNewList(true);
		}

		/// <summary>
		/// Used when the value of <see cref="DataSource" /> change and it is required to update
		/// <see cref="Items" /> and then pass the cleared and new list to <see cref="_changedListenerSet" />
		/// </summary>
		/// <param name="isDataSourceReinit">True if the data source itself was replaced<b></b> false if the
		/// current data source was reset. It is passed to <see cref="ICollectionChangedListener{T}.ItemsClearedAndAdded" /></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClearAndSetNewList(bool isDataSourceReinit)
		{
			// Captured before replacement, so listeners receive the previous wrapper, which still
			// sees the previous list.
			IReadOnlyList<T> oldItems = this._items;
			
			if (this._dataSource == null)
			{
				this._items = EmptyReadOnlyCollection;
			}
			else
			{
				// A new list is built on every rebuild, so the old wrapper keeps its contents and
				// never aliases the new one.
				this._privateItemsList = DataSourceTracker<T>.ResolveItemList(this._dataSource);
				this._items = new ReadOnlyCollection<T>(this._privateItemsList);
			}

			// Pass the reference of _items instead of the list value itselft because event handler might
			// prevent clearing list (for example by adding bypass conditional call to preserve points)
			// Also cameras have their own copy of the values so all references are not equal which
			// makes this approch suitable for cleared and new list event
			foreach (ICollectionChangedListener<T> changedListen in this._changedListenerSet)
			{
				changedListen.ItemsClearedAndAdded(oldItems, this._items, isDataSourceReinit);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokeItemsAdded(T[] newItems)
		{
			// privateItemsList can not be null because ItemsAdded witll not be invoked 
			// before a non null data source has been set and its items list has been built
			
			foreach (T item in newItems)
			{
				// Items are appended at the end, whatever the event's starting index. Items order
				// can therefore differ from the source order.
				this._privateItemsList.Add(item);
			}

			foreach (ICollectionChangedListener<T> changedListen in this._changedListenerSet)
			{
				changedListen.ItemsAdded(new ReadOnlyCollection<T>(newItems));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokeItemsRemoved(T[] newItems)
		{
			foreach (ICollectionChangedListener<T> changedListen in this._changedListenerSet)
			{
				// Listeners are told before removal, so they can still find the items in Items.
				// List.Remove drops only the first equal occurrence of each item.
				changedListen.BeforeItemsRemove(new ReadOnlyCollection<T>(newItems));
			}

			foreach (T item in newItems)
			{
				this._privateItemsList.Remove(item);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InvokeItemsReplaced(T[] oldItems, T[] newItems)
		{
			// Replacement is remove then append, so the new items land at the end rather than at
			// the old positions.
			foreach (T item in oldItems)
			{
				this._privateItemsList.Remove(item);
			}

			foreach (T item in newItems)
			{
				this._privateItemsList.Add(item);
			}

			foreach (ICollectionChangedListener<T> changedListen in this._changedListenerSet)
			{
				changedListen.ItemsInCollectionReplaced(new ReadOnlyCollection<T>(oldItems), new ReadOnlyCollection<T>(newItems));
			}
		}

		/// <summary>
		/// One of this event handler is called when ever the collection in editable
		/// and one of these thing happen; ItemAdd<b></b> ItemRemoved<b></b> ItemReplaced<b></b> or Reset
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					this.InvokeItemsAdded(DataSourceTracker<T>.ToItemArray(e.NewItems));
					break;

				case NotifyCollectionChangedAction.Remove:
					this.InvokeItemsRemoved(DataSourceTracker<T>.ToItemArray(e.OldItems));
					break;

				case NotifyCollectionChangedAction.Replace:
					this.InvokeItemsReplaced(DataSourceTracker<T>.ToItemArray(e.OldItems), DataSourceTracker<T>.ToItemArray(e.NewItems));
					break;

				case NotifyCollectionChangedAction.Reset:
					// Reset rebuilds the whole list and passes false, since the source object
					// itself did not change.
					this.ClearAndSetNewList(false);
					break;

				// Ignored, so after a move, Items keeps its earlier order.
				case NotifyCollectionChangedAction.Move:
					Debug.WriteLine("Removing will not be implemented As yet because the only impact of it on this class is models order");
					break;
			}
		}

		/// <summary>
		/// Returns the data source itself, or the list of an <see cref="IListSource" />, as
		/// <see cref="INotifyCollectionChanged" />, or null if it does not notify about changes
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static INotifyCollectionChanged GetNotifyCollectionChanged(object dataSource)
		{
			if (dataSource is INotifyCollectionChanged changeCollectionState)
			{
				return changeCollectionState;
			}

			if (dataSource is IListSource listSource)
			{
				// GetList is called again on unsubscribe. Detaching only matches if it returns the
				// same list object as when subscribing.
				if (listSource.GetList() is INotifyCollectionChanged changeCollectionState2)
				{
					return changeCollectionState2;
				}
			}

			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StopListending(object dataSource)
		{
			INotifyCollectionChanged asNotifyCollectionChanged = DataSourceTracker<T>.GetNotifyCollectionChanged(dataSource);
			if (asNotifyCollectionChanged != null)
			{
				asNotifyCollectionChanged.CollectionChanged -= this.DataSource_CollectionChanged;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StartListending(object value)
		{
			INotifyCollectionChanged asNotifyCollectionChanged = DataSourceTracker<T>.GetNotifyCollectionChanged(value);
			if (asNotifyCollectionChanged != null)
			{
				asNotifyCollectionChanged.CollectionChanged += this.DataSource_CollectionChanged;
			}
		}

		/// <remarks>It checks that each item is a non null T<b></b> then copies them to an array</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static T[] ToItemArray(IList items)
		{
			// An existing T[] is reused as is, without copying or checking its items.
			if (items is T[] tArry)
			{
				return tArry;
			}

			// All items are checked before anything is copied, so a bad item throws and leaves the
			// tracker unchanged.
			foreach (object item in items)
			{
				if (item == null)
				{
					throw new ArgumentException("Items passed as new object to underling tracker can't contain null");
				}

				if (item is T)
				{
					continue;
				}
				throw new ArgumentException($"Items passed as new object to underling tracker must be container individual value From {typeof(T)}");
			}

			// Sized from Count, e.g. 3 valid items give an array of length 3.
			var array = new T[items.Count];
			items.CopyTo(array, 0);
			return array;
		}

		#region DataVarification

        /// <remarks>
        /// For the accepted types see <see cref="DataSource" />.
        /// An argument exception is thown if the varification fails.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<T> ResolveItemList(object dataSource)
        {
			List<T> list = null;

			// Checked before the single-T case, so a T that is itself enumerable is treated as a
			// collection of its elements.
			if (dataSource is IEnumerable enumerable1)
			{
				// First check for IEnumerable because in hole .NET almost anything that we are looking for already
				// implemented this, for example: BindingList is IListSource and IList is IEnumerable
				list = DataSourceTracker<T>.CopyToList(enumerable1);
			}
			else if (dataSource is IListSource iListSource)
			{
				// Second check for IListSource because almost every kind of bindable type already
				// implemented this interface, thats why
				IList iList = iListSource.GetList();
				if (iList != null)
				{
					list = DataSourceTracker<T>.CopyToList(iList);
				}
			}
			else if (dataSource is T tObj)
			{
				// Finally a single instance of T
				list = new List<T>(1)
				{
					tObj
				};
			}
			else
			{
				// Reached for any other non-null object, e.g. a single object that is not a T.
				throw new ArgumentException("Value must be null or IEnumerable of type " + typeof(T).Name +
				                            ", or IListSource of IEnumerable of type" + typeof(T).Name +
				                            ", or a single instance");
			}
			return list;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static List<T> CopyToList(IEnumerable items)
		{
			var newList = new List<T>();
			foreach (object item in items)
			{
				// A null entry fails this test too, so null elements are rejected.
				if (!(item is T tItem))
				{
					throw new ArgumentException("All item of value of type IEnumerable must be type of " +
					                            typeof(T).Name);
				}
				newList.Add(tItem);
			}
			return newList;
		}
		#endregion
	}
}
