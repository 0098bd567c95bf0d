/*
 * Keeps one ContourLine child render item for each contour in the render data's contour
 * collection, and works out the line points for each contour lazily from the data source's
 * sections. Changes to the contour collection add, remove or move child lines and keep each line's
 * PickIndex equal to its contour's position. Changes to a contour's property, or data-source
 * ContoursChanged events, only mark contours as dirty; the next GetContourLinePoints call rebuilds
 * every dirty contour in one GetSections call. Handlers are detached from old sources during
 * PropertyChanging and attached to new ones during PropertyChanged.
 */
using Presentation;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.Processing.Sections;
using Localization;
using RenderAccess;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TelteRel.Core.Presenters.Contours
{
    internal class ContourLinesPresenter : CompositePresenter, IContoursLinePositionsProvider
    {
        /// <summary>
        /// Set once by the static constructor and used by each instance to reach the child
        /// collection of its render data.
        /// </summary>
        private static readonly BaseCompositeRenderData.CollectionAccess collectionAccess;

        private readonly ObservableCollection<RenderData> children;
        /// <summary>
        /// Contours whose cached Points must be rebuilt before they are returned;
        /// GetContourLinePoints empties it.
        /// </summary>
        private readonly HashSet<Contour> dirtyContours;
        private readonly Dictionary<Contour, ContourEntry> entries;
        private readonly TriangleContoursRenderData renderData;

        private ContoursChangedDelegate contoursChanged;

        public event ContoursChangedDelegate ContoursChanged
        {
            add { contoursChanged += value; }
            remove { contoursChanged -= value; }
        }

        static ContourLinesPresenter()
        {
            collectionAccess = RenderCollection.GetCollectionAccess();
            // Type initialization throws LicenseException when the basic license check fails, so
            // no instance can be created without it.
            if (!TelteRel.Core.LicenseStorage.LicenseStorage.Check(TelteRel.Core.LicenseStorage.Types.Basic))
                throw new LicenseException(typeof(ContourLinesPresenter), StringTable.GetString(5116));
        }

        public ContourLinesPresenter(TriangleContoursRenderData renderData, TelteRel.Core.DataManagement.PresenterCreationArg creationArg, TelteRel.Core.DataManagement.ParentInfo parentInfo) : base(renderData, creationArg, parentInfo)
        {
            dirtyContours = new HashSet<Contour>();
            entries = new Dictionary<Contour, ContourEntry>();
            this.renderData = renderData;
            this.renderData.PropertyChanged += OnRenderDataPropertyChanged;
            this.renderData.PropertyChanging += OnRenderDataPropertyChanging;
            // The child collection is taken from the render data itself, so adding or removing
            // lines here changes what the render data holds.
            children = (ObservableCollection<RenderData>)collectionAccess(renderData);
            // The contours source is subscribed before lines are added, and the data source
            // afterwards; AddAllContours does nothing unless both sources are set.
            SubscribeContoursSource();
            AddAllContours();
            SubscribeDataSource();
        }

        public override void Dispose()
        {
            base.Dispose();
            renderData.PropertyChanged -= OnRenderDataPropertyChanged;
            renderData.PropertyChanging -= OnRenderDataPropertyChanging;
            UnsubscribeDataSource();
            UnsubscribeContoursSource();
            // Runs after the source handlers are detached, so no collection event can add lines
            // back while they are being cleared.
            ClearContours();
        }

        private void ClearContours()
        {
            // Each contour's PropertyChanged handler is removed before the entries are dropped, so
            // no contour keeps a reference to this presenter.
            foreach (var contour in entries.Keys)
                UnsubscribeContour(contour);
            entries.Clear();
            dirtyContours.Clear();
            children.Clear();
        }

        private void OnRenderDataPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName == null)
                return;
            // In the changing phase the old source is still reachable through renderData, so its
            // handlers can be removed and its lines cleared before the value is replaced.
            if (propertyName == StringTable.GetString(5242))
            {
                UnsubscribeContoursSource();
                ClearContours();
            }
            else if (propertyName == StringTable.GetString(5274))
            {
                UnsubscribeDataSource();
            }
        }

        private void OnRenderDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName == null)
                return;
            if (propertyName == StringTable.GetString(5242))
            {
                AddAllContours();
                SubscribeContoursSource();
            }
            else if (propertyName == StringTable.GetString(5274))
            {
                // Existing lines are kept and only marked dirty so their points are rebuilt from
                // the new data source; with no lines yet, every contour is added.
                if (entries.Count != 0)
                    MarkAllDirty(entries.Keys.ToArray());
                else
                    AddAllContours();
                SubscribeDataSource();
            }
            else if (propertyName == StringTable.GetString(5298))
            {
                // The new picking thickness is copied to every existing line; lines created later
                // read it in CreateContourLine.
                foreach (var entry in entries.Values)
                    entry.Line.PickingAdditionalThickness = renderData.PickingAdditionalThickness;
            }
        }

        private void SubscribeContoursSource()
        {
            if (renderData.ContoursSource == null)
                return;
            renderData.ContoursSource.PropertyChanged += OnContoursSourcePropertyChanged;
            renderData.ContoursSource.PropertyChanging += OnContoursSourcePropertyChanging;
            SubscribeContoursCollection();
        }

        private void UnsubscribeContoursSource()
        {
            if (renderData.ContoursSource == null)
                return;
            renderData.ContoursSource.PropertyChanged -= OnContoursSourcePropertyChanged;
            renderData.ContoursSource.PropertyChanging -= OnContoursSourcePropertyChanging;
            UnsubscribeContoursCollection();
        }

        private void SubscribeContoursCollection()
        {
            if (renderData.ContoursSource == null || renderData.ContoursSource.Contours == null)
                return;
            renderData.ContoursSource.Contours.CollectionChanged += OnContoursCollectionChanged;
        }

        private void UnsubscribeContoursCollection()
        {
            if (renderData.ContoursSource == null || renderData.ContoursSource.Contours == null)
                return;
            renderData.ContoursSource.Contours.CollectionChanged -= OnContoursCollectionChanged;
        }

        private void OnContoursSourcePropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            string propertyName = e.PropertyName;
            // The collection handler is moved from the old collection here to the new one in the
            // matching PropertyChanged handler.
            if (propertyName != null && propertyName == StringTable.GetString(5354))
                UnsubscribeContoursCollection();
        }

        private void OnContoursSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            if (propertyName != null && propertyName == StringTable.GetString(5354))
                SubscribeContoursCollection();
        }

        private void OnContoursCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddContours(ToContours(e.NewItems), e.NewStartingIndex);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    MoveContours(e.NewStartingIndex, e.OldStartingIndex, e.NewItems.Count);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveContours(ToContours(e.OldItems), e.OldStartingIndex);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Replace adds the new lines at the new index first and then removes the old
                    // ones, with the removal index moved past the items just inserted.
                    AddContours(ToContours(e.NewItems), e.NewStartingIndex);

                    RemoveContours(ToContours(e.OldItems), e.OldStartingIndex + e.OldItems.Count);
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    // A reset gives no item lists, so every line is dropped and rebuilt from the
                    // current collection.
                    ClearContours();
                    AddAllContours();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The source collection is already reordered, so every position from the lower index to
        /// the higher index plus count gets its PickIndex set again. Example: moving one item from
        /// 5 to 2 resets indices 2 through 5.
        /// </summary>
        private void MoveContours(int newIndex, int oldIndex, int count)
        {
            int start = Math.Min(newIndex, oldIndex);
            int end = Math.Max(newIndex, oldIndex) + count;
            for (int i = start; i < end; i++)
            {
                Contour moved = renderData.ContoursSource.Contours[i];
                entries[moved].Line.PickIndex = i;
            }
        }

        /// <summary>
        /// Adds delta to the PickIndex of the lines whose contours are at positions start up to
        /// end, exclusive, in the current source collection.
        /// </summary>
        private void ShiftPickIndices(int start, int end, int delta)
        {
            for (int i = start; i < end; i++)
            {
                Contour contour = renderData.ContoursSource.Contours[i];
                entries[contour].Line.PickIndex += delta;
            }
        }

        private void ShiftPickIndicesFrom(int start, int delta)
        {
            ShiftPickIndices(start, renderData.ContoursSource.Contours.Count, delta);
        }

        private void AddAllContours()
        {
            if (renderData.ContoursSource == null || renderData.DataSource == null)
                return;
            AddContours(renderData.ContoursSource.Contours.ToArray());
        }

        /// <summary>
        /// startIndex is where the removed items used to be; since they are already gone from the
        /// source, every contour now at or after it moves down by the number removed. Example:
        /// removing one of ten at 4 lowers indices 4 to 8 by one.
        /// </summary>
        private void RemoveContours(Contour[] contours, int startIndex = 0)
        {
            // With no lines yet there is nothing to remove or shift.
            if (entries.Count == 0)
                return;
            foreach (var contour in contours)
            {
                ContourEntry entry = entries[contour];
                children.Remove(entry.Line);
                entries.Remove(contour);
                UnsubscribeContour(contour);
                dirtyContours.Remove(contour);
            }

            ShiftPickIndicesFrom(startIndex, -contours.Length);
        }

        /// <summary>
        /// Each new line gets a consecutive pick index from startIndex; after the loop startIndex
        /// points past the inserted block, and the following contours move up by the count.
        /// Example: inserting two at 3 gives picks 3 and 4, then raises positions 5 onward by two.
        /// </summary>
        private void AddContours(Contour[] contours, int startIndex = 0)
        {
            foreach (var contour in contours)
            {
                CreateContourLine(contour, startIndex++);
                SubscribeContour(contour);
                dirtyContours.Add(contour);
            }

            ShiftPickIndicesFrom(startIndex, contours.Length);
            MarkAllDirty(contours);
        }

        private void SubscribeContour(Contour contour)
        {
            contour.PropertyChanged += OnContourPropertyChanged;
        }

        private void UnsubscribeContour(Contour contour)
        {
            contour.PropertyChanged -= OnContourPropertyChanged;
        }

        private void MarkDirty(Contour contour)
        {
            dirtyContours.Add(contour);
        }

        private void MarkAllDirty(Contour[] contours)
        {
            foreach (var contour in contours)
                MarkDirty(contour);
        }

        private Contour[] ToContours(System.Collections.IList items)
        {
            Contour[] contours = new Contour[items.Count];
            for (int i = 0; i < contours.Length; i++)
                contours[i] = items[i] as Contour;
            return contours;
        }

        private void CreateContourLine(Contour contour, int pickIndex)
        {
            var line = new ContourLine(renderData, this, contour)
            {
                PickIndex = pickIndex,
                PickingAdditionalThickness = renderData.PickingAdditionalThickness,
            };
            // Dictionary.Add throws if the contour already has an entry.
            entries.Add(contour, new ContourEntry(line));
            children.Add(line);
        }

        private void OnContourPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to one named property, read from the string table, mark the contour
            // dirty.
            var contour = sender as Contour;
            string propertyName = e.PropertyName;
            if (propertyName != null && propertyName == StringTable.GetString(5374))
                MarkDirty(contour);
        }

        private void SubscribeDataSource()
        {
            if (renderData.DataSource == null)
                return;
            renderData.DataSource.ContoursChanged += OnDataSourceContoursChanged;
        }

        private void UnsubscribeDataSource()
        {
            if (renderData.DataSource == null)
                return;
            renderData.DataSource.ContoursChanged -= OnDataSourceContoursChanged;
        }

        private void OnDataSourceContoursChanged(object sender, OneAxisBounds? bounds)
        {
            UpdateContours(bounds);
        }

        private List<Vector3F>[] BuildLines(IEnumerable<float> levels)
        {
            return TriangleSectionHelperBase.ConvertSectionsToVector3FLines(renderData.DataSource.GetSections(levels));
        }

        /// <summary>
        /// Null bounds mark every contour dirty; otherwise only contours whose Level lies inside
        /// the bounds are marked. Subscribers are then told with the same bounds.
        /// </summary>
        private void UpdateContours(OneAxisBounds? bounds)
        {
            if (renderData.ContoursSource == null || renderData.ContoursSource.Contours == null)
                return;
            if (!bounds.HasValue)
            {
                MarkAllDirty(renderData.ContoursSource.Contours.ToArray());
            }
            else
            {
                var holder = new BoundsHolder { Bounds = bounds.Value };
                var contours = GetContoursInBounds(ref holder);
                MarkAllDirty(contours.ToArray());
            }
            contoursChanged?.Invoke(this, bounds);
        }

        /// <summary>
        /// Returns an empty array when there is no data source or the contour has no line.
        /// Otherwise, if any contour is dirty, all dirty levels are sectioned in one call and the
        /// resulting lines are assigned back by position. This relies on the HashSet being
        /// enumerated in the same order both times, with no change between.
        /// </summary>
        public Vector3F[] GetContourLinePoints(Contour contour)
        {
            if (renderData.DataSource == null || !entries.TryGetValue(contour, out ContourEntry entry))
                return new Vector3F[0];
            if (dirtyContours.Count == 0)
                return entry.Points;
            var lines = BuildLines(dirtyContours.Select(y => y.Level).ToList());
            int index = 0;
            foreach (var dirty in dirtyContours)
                entries[dirty].Points = lines[index++].ToArray();
            dirtyContours.Clear();
            return entry.Points;
        }

        private struct BoundsHolder
        {
            public OneAxisBounds Bounds;
        }

        /// <summary>
        /// Takes contours in collection order whose Level lies inside the bounds.
        /// </summary>
        private List<Contour> GetContoursInBounds(ref BoundsHolder holder)
        {
            var list = new List<Contour>();
            foreach (var v in renderData.ContoursSource.Contours)
            {
                if (holder.Bounds.Contains(v.Level))
                    list.Add(v);
            }
            return list;
        }

        /// <summary>
        /// Pairs a contour's line with its cached points; Points stays null until the first
        /// rebuild.
        /// </summary>
        private class ContourEntry
        {
            public readonly ContourLine Line;
            public Vector3F[] Points;

            public ContourEntry(ContourLine line)
            {
                Line = line;
                Points = null;
            }
        }
    }
}
