/*
 * Presents a composite render data item by creating one child presenter for each non-null element
 * of its collection. It forwards opaque rendering, pickmap rendering and transform updates to
 * those children. The constructor registers bounds with the parent when a registration exists and
 * computes this node's combined transform. It then builds a nested tracker whose additions,
 * removals and clears keep a dictionary from render data to presenter in step with the collection.
 * Children receive this presenter as their transform source, and property changes refresh the
 * cached transform and report to the change notifier.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.BaseTypes.BaseUtilTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters;
using TelteRel.Core.RenderingCommon;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using RenderAccess;

namespace Presentation
{
    /// <summary>
    /// Provides services for visual elements
    /// that provide their visuals as a collection of native render data
    /// </summary>
    internal class CompositePresenter : IPresenter, ITransformsSource
    {
        /// <summary>
        /// A live view over the tracker's dictionary values, so later additions and removals show
        /// up here without fetching it again.
        /// </summary>
        private readonly Dictionary<RenderData, IPresenter>.ValueCollection
            presenters;

        private readonly PresenterCreationArg creationArgs;

        private readonly BaseCompositeRenderData
            renderData;

        private readonly ITransformsSource parentTransformsSource;

        private readonly PresenterTracker presenterTracker;

        private readonly BaseRedrawTracker redrawTracker;

        /// <summary>
        /// Null when the parent supplied no bounds registration; the property handler and Dispose
        /// both branch on this.
        /// </summary>
        private readonly CompositeNode boundsNode;

        /// <summary>
        /// Cached transform of this node combined with the parent's, if any; children read it by
        /// reference through GetTransform.
        /// </summary>
        private Matrix4F transform;

        /// <summary>
        /// Obtained once for the type and used to enumerate the composite's child elements for the
        /// tracker.
        /// </summary>
        private static readonly
            BaseCompositeRenderData.CollectionAccess
            collectionAccess =
                RenderCollection
                    .GetCollectionAccess();

        /// <summary>
        /// Runs before the type is first used; if the license check fails, the thrown exception
        /// makes every later use of the type fail.
        /// </summary>
        static CompositePresenter()
        {
            if (
                !LicenseStorage.Check(
                    TelteRel.Core.LicenseStorage.Types.Basic))
            {
                throw new
                    LicenseException(
                        typeof(CompositePresenter),
                        Localization.StringTable.GetString(5116));
            }
        }

        public CompositePresenter(
            BaseCompositeRenderData renderData,
            PresenterCreationArg creationArgs,
            ParentInfo parentInfo)
        {
            this.renderData = renderData;
            this.creationArgs = creationArgs;
            this.parentTransformsSource = parentInfo.TransformsSource;

            ParentInfo childParentInfo;

            // Children register their bounds under this node only when the parent tracks bounds;
            // otherwise they also get no registration.
            if (parentInfo.BoundsRegistration != null)
            {
                this.boundsNode =
                    parentInfo.BoundsRegistration.RegisterCollectionData(
                        renderData);

                childParentInfo =
                    new
                        ParentInfo(
                            this,
                            this.boundsNode);
            }
            else
            {
                childParentInfo =
                    new
                        ParentInfo(
                            this,
                            null);
            }

            // Runs before the tracker is built, so the transform is already set when child
            // presenters are created with this instance as their transform source.
            UpdateTransform();

            this.presenterTracker =
                new
                    PresenterTracker(
                        collectionAccess
                            .Invoke(
                                renderData),
                        creationArgs,
                        childParentInfo);

            this.presenters =
                this.presenterTracker.GetPresenters();

            this.redrawTracker =
                new
                    BaseRedrawTracker(
                        renderData,
                        BaseRegistrationHelper.PropNamesForRedraw,
                        creationArgs.PresentationTracker);

            // Subscribed after the tracker and the presenters view exist, since the handler
            // reaches them through SetParentTransform.
            renderData.PropertyChanged +=
                OnRenderDataPropertyChanged;
        }

        private void
            OnRenderDataPropertyChanged(
                object sender,
                PropertyChangedEventArgs e)
        {
            // Without a bounds node only the property from string 5040 is acted on: transforms are
            // recomputed, but no bounds or notifier calls are made.
            if (this.boundsNode == null)
            {
                if (e.PropertyName ==
                    Localization.StringTable
                        .GetString(
                            5040))
                {
                    SetParentTransform();
                }

                return;
            }

            if (e.PropertyName ==
                Localization.StringTable.GetString(
                    5040))
            {
                // Bounds are told first, then this and every child transform is recomputed, and
                // only then is the notifier informed.
                boundsNode.TransformChanged();
                SetParentTransform();

                creationArgs.ChangeNotifier
                          .OnTransformChanged(
                              renderData);

                return;
            }

            // Visibility and hit-test visibility changes are only reported; no render state is
            // cached here for them.
            if (e.PropertyName ==
                Localization.StringTable
                    .GetString(
                        5062))
            {
                creationArgs.ChangeNotifier
                          .OnVisibilityChanged(
                              renderData);

                return;
            }

            if (e.PropertyName ==
                Localization.StringTable
                    .GetString(
                        5208))
            {
                creationArgs.ChangeNotifier
                          .OnHitTestVisibilityChanged(
                              renderData);
            }
        }

        public virtual void Dispose()
        {
            // Removal is skipped when no bounds node was registered.
            boundsNode
                ?.RemoveFromParent(
                );

            redrawTracker
                .Dispose(
                );

            // Disposing the tracker also disposes every child presenter it holds.
            presenterTracker
                .Dispose(
                );

            renderData.PropertyChanged -=
                OnRenderDataPropertyChanged;
        }

        public void RenderOpaque(
            DrawCallInfo drawInfo,
            ITranslucentRendererRegistrar registrar)
        {
            // An invisible composite skips all children, whatever their own visibility.
            if (!renderData.IsVisible)
            {
                return;
            }

            foreach (IPresenter presenter in presenters)
            {
                presenter.RenderOpaque(
                    drawInfo,
                    registrar);
            }
        }

        public void RenderPickmap(
            DrawCallInfo drawInfo)
        {
            // Pickmap rendering also requires hit-test visibility, so a visible but
            // non-hit-testable composite draws nothing into the pickmap.
            if (!renderData.IsVisible
                ||
                !renderData.IsHitTestVisible)
            {
                return;
            }

            foreach (IPresenter presenter in presenters)
            {
                presenter.RenderPickmap(
                    drawInfo);
            }
        }

        /// <summary>
        /// The cache is refreshed before the children, because they combine their own transforms
        /// with the value read back through GetTransform; the calls then recurse down the tree.
        /// </summary>
        public void SetParentTransform()
        {
            UpdateTransform();

            foreach (IPresenter presenter in presenters)
            {
                presenter.SetParentTransform();
            }
        }

        /// <summary>
        /// Returns the field by reference, so callers avoid copying the matrix and see later
        /// updates.
        /// </summary>
        public ref Matrix4F GetTransform()
        {
            return ref transform;
        }

        /// <summary>
        /// With no parent source the node's own transform is copied; otherwise the own transform is
        /// passed first and the parent's second to the multiply into the cache.
        /// </summary>
        private void UpdateTransform()
        {
            if (parentTransformsSource == null)
            {
                transform = renderData.GetTransformRef();
            }
            else
            {
                ref var parentTransform = ref parentTransformsSource.GetTransform();

                Matrix4F.MultiplyTo(
                    ref renderData.GetTransformRef(),
                    ref parentTransform,
                    out transform);
            }
        }

        /// <summary>
        /// Keeps one presenter per non-null element, driven by the CollectionTracker callbacks
        /// below.
        /// </summary>
        private class
            PresenterTracker :
            CollectionTracker<RenderData>
        {
            private readonly
                Dictionary<RenderData, IPresenter>
                presenters;

            private readonly IPresentationTracker presentationTracker;

            private readonly PresenterCreationArg creationArgs;

            private readonly ParentInfo parentInfo;

            public PresenterTracker(
                IEnumerable<RenderData> collectionToTrack,
                PresenterCreationArg creationArgs,
                ParentInfo parentInfo)
                : base(
                    collectionToTrack)
            {
                presentationTracker = creationArgs.PresentationTracker;

                this.creationArgs =
                    creationArgs;

                this.parentInfo =
                    parentInfo;

                presenters =
                    new
                        Dictionary<RenderData,
                        IPresenter>();

                // Called after every field is assigned, because ItemAdded and the other callbacks
                // read them.
                OnInitialized();
            }

            public
                Dictionary<RenderData,
                    IPresenter>.ValueCollection GetPresenters()
            {
                return
                    presenters
                            .Values;
            }

            protected override void ItemAdded(
                RenderData
                    dataEntity)
            {
                // Null elements get neither a presenter nor a notification.
                if (dataEntity == null)
                {
                    return;
                }

                // Dictionary.Add throws if the same element is added twice.
                presenters.Add(
                    dataEntity,
                    CreatePresenter(
                        dataEntity));

                creationArgs.ChangeNotifier
                          .OnItemAdded(
                              dataEntity);
            }

            protected override void ItemRemoved(
                RenderData
                    dataEntity)
            {
                // The indexer throws for an element that was never added, for example a null that
                // ItemAdded skipped.
                presenters[dataEntity]
                    .Dispose(
                    );

                presenters.Remove(
                    dataEntity);

                creationArgs.ChangeNotifier
                          .OnItemRemoved(
                              dataEntity);
            }

            /// <summary>
            /// Each presenter is disposed before the dictionary is cleared, so none is dropped
            /// undisposed.
            /// </summary>
            protected override void ClearAll()
            {
                foreach (var presenter in presenters.Values)
                {
                    presenter
                        .Dispose(
                        );
                }

                presenters
                    .Clear(
                    );

                creationArgs.ChangeNotifier
                          .OnItemsCleared(
                          );
            }

            /// <summary>
            /// Reports to the presentation tracker when the base signals the end of changes, rather
            /// than once per item.
            /// </summary>
            protected override void CollectionChangesFinished()
            {
                presentationTracker
                    .PresentationChanged();
            }

            /// <summary>
            /// Base disposal runs first, then each remaining child presenter is disposed; the
            /// dictionary itself is left as it is.
            /// </summary>
            public override void Dispose()
            {
                base
                    .Dispose(
                    );

                foreach (var presenter in presenters.Values)
                {
                    presenter
                        .Dispose(
                        );
                }
            }

            private
                IPresenter CreatePresenter(
                    RenderData
                        renderData)
            {
                // The resolver picks the concrete presenter for the data; every child gets the
                // same parent info, which points back at the composite.
                return
                    PresenterResolver
                        .GetPresenter(
                            renderData,
                            creationArgs,
                            parentInfo);
            }
        }
    }
}
