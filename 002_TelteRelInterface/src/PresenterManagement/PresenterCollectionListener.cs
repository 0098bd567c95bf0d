/*
 * Keeps a dictionary of presenters in step with a collection of RenderData items. It creates one
 * presenter per added item through PresenterResolver and disposes the presenter of each removed
 * item. Each change callback first updates the dictionary and tells the selection sync target
 * about the change, then calls PresentationChanged once for the whole batch. The constructor
 * builds one creation argument and one parent info, and every presenter it creates shares them.
 * Dispose disposes every presenter still held in the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.PresentationData.BaseTypes;
using BoundsManagerHost;
using JetBrains.Annotations;

namespace PresenterManagement
{
    internal class PresenterCollectionListener : IDisposable, ICollectionChangedListener<RenderData>
    {
        [NotNull]
        private readonly IPresentationTracker _presentationListener;

        [NotNull]
        private readonly Dictionary<RenderData, IPresenter> _presenterCollection;

        /// <summary>
        /// Live view over the dictionary's values, so it reflects later adds and removes without
        /// being rebuilt. Dispose enumerates it.
        /// </summary>
        public readonly Dictionary<RenderData, IPresenter>.ValueCollection presenterValues;

        [NotNull]
        private readonly PresenterCreationArg _presenterCreationArg;

        [NotNull]
        private readonly ParentInfo _hierarchyInfo;

        [NotNull]
        private readonly PresenterSyncTarget _selectionRenderer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PresenterCollectionListener(
            IPresentationTracker presentationListener,
            ChartCore chartCore,
            TelteRel.Core.DataRegistration registrar,
            IColorMapExtractor colorMapExtractor,
            BoundsManager boundsManager,
            PresenterSyncTarget selectionRenderer)
        {
            _selectionRenderer = selectionRenderer;
            _presenterCollection = new Dictionary<RenderData, IPresenter>();

            _presentationListener = presentationListener;

            presenterValues = _presenterCollection.Values;

            // Every presenter gets this same parent info, with a null first argument and the
            // bounds manager's root node, so all of them sit under that root.
            _hierarchyInfo = new ParentInfo(null, boundsManager.rootNode);

            // Built once and reused by each CreatePresenter call, so every presenter receives the
            // same chart core, tracker, registrar, color map extractor, selection target and
            // bounds manager.
            _presenterCreationArg = new PresenterCreationArg(
                chartCore,
                presentationListener,
                registrar,
                colorMapExtractor,
                selectionRenderer,
                boundsManager);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICollectionChangedListener<RenderData>.ItemsAdded(IReadOnlyList<RenderData> addedItems)
        {
            foreach (var renderObject in addedItems)
            {
                // Dictionary.Add throws on a key that is already present, so adding an item twice
                // stops the batch partway through, before PresentationChanged is raised.
                _presenterCollection.Add(renderObject, CreatePresenter(renderObject));
                _selectionRenderer.AddedPresenter(renderObject);
            }

            // Raised once after the whole batch, even when the list is empty.
            _presentationListener.PresentationChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICollectionChangedListener<RenderData>.BeforeItemsRemove(IReadOnlyList<RenderData> removedItems)
        {
            foreach (var renderObject in removedItems)
            {
                // The presenter is disposed before its entry is dropped. The indexer throws if the
                // item has no presenter.
                _presenterCollection[renderObject].Dispose();
                _presenterCollection.Remove(renderObject);
                _selectionRenderer.RemovedPresenter(renderObject);
            }

            _presentationListener.PresentationChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICollectionChangedListener<RenderData>.ItemsClearedAndAdded(IReadOnlyList<RenderData> oldCollection, IReadOnlyList<RenderData> newCollection, bool nullifySelectedPresenter)
        {
            // Disposes every current presenter, not only those listed in oldCollection. The
            // dictionary is then rebuilt from newCollection alone.
            foreach(var presenter in _presenterCollection.Values)
            {
                presenter.Dispose();
            }

            _presenterCollection.Clear();
            
            foreach (var renderObject in newCollection)
            {
                _presenterCollection.Add(renderObject, CreatePresenter(renderObject));
            }

            // The flag picks how selection reacts: pass both collections to the selection target,
            // or call Bypass without naming any items.
            if (nullifySelectedPresenter)
            {
                _selectionRenderer.ClearedAndAddedPresenters(oldCollection, newCollection);
            }
            else
            {
                _selectionRenderer.Bypass();
            }

            _presentationListener.PresentationChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICollectionChangedListener<RenderData>.ItemsInCollectionReplaced(IReadOnlyList<RenderData> oldItems, IReadOnlyList<RenderData> newItems)
        {
            // Removals run before additions. An item listed in both oldItems and newItems
            // therefore has its old presenter removed before the new one is added, so Add does not
            // throw.
            foreach (var removed in oldItems)
            {
                _presenterCollection[removed].Dispose();
                _presenterCollection.Remove(removed);

                _selectionRenderer.RemovedPresenter(removed);
            }

            foreach (var renderObject in newItems)
            {
                _presenterCollection.Add(renderObject, CreatePresenter(renderObject));
                _selectionRenderer.AddedPresenter(renderObject);
            }

            _presentationListener.PresentationChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        private IPresenter CreatePresenter([NotNull] RenderData renderObject) => PresenterResolver.GetPresenter(renderObject, _presenterCreationArg, _hierarchyInfo);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Presenters are disposed but left in the dictionary, so presenterValues still lists
            // them afterwards.
            foreach (var presenter in presenterValues)
            {
                presenter.Dispose();
            }
        }
    }
}
