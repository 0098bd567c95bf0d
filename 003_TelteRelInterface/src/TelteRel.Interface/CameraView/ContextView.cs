using TelteRel.Interface.Data;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.CameraView
{
    using ViewManagement;

    /// <summary>
    /// Stores data about a view, and creates as well as holds a 2D and 3D camera object. Also allows to trigger view synchronization.
    /// </summary>
    public class ContextView : BaseNotifyProperty
    {
        /// <summary>
        /// reference to the actual view (<see cref="ContainerView"/> or <see cref="Elements.Chart"/>).
        /// </summary>
        private readonly PresentationTracker presentationTracker;

        /// <summary>
        /// Argument passed to the resolvers when view managers are created.
        /// </summary>
        private readonly ViewManagerCreationArgument creationArgument;

        /// <summary>
        /// True while a default view has been requested and not yet applied.
        /// </summary>
        private bool canCancelRequest;

        /// <summary>
        /// true if the 2d and/or 3d view has been setted.
        /// </summary>
        private bool defaultViewReceived;

        /// <summary>
        /// Backing of the property <see cref="CustomViewManager2DResolver"/>, do not directly modify this property!
        /// </summary>
        private IViewManager2DResolver viewManager2DResolver;

        /// <summary>
        /// Backing of the property <see cref="CustomViewManager3DResolver"/>, do not directly modify this property!
        /// </summary>
        private IViewManager3DResolver viewManager3DResolver;

        /// <summary>
        /// Backing of the property <see cref="ViewManager2D"/>, do not directly modify this property!
        /// </summary>
        private IViewManager2D viewManager2D;

        /// <summary>
        /// Backing of the property <see cref="ViewManager3D"/>, do not directly modify this property!
        /// </summary>
        private IViewManager3D viewManager3D;

        /// <summary>
        /// Backing of the property <see cref="CurrentViewManager"/>, do not directly modify this property!
        /// </summary>
        private IViewManager viewManagerBase;

        /// <summary>
        /// Default resolver of the 2d view manager.
        /// </summary>
        private readonly DefaultViewManager2DResolver _defaultViewManager2DResolver = new DefaultViewManager2DResolver();

        /// <summary>
        /// Default resolver of the 3d view manager.
        /// </summary>
        private readonly DefaultViewManager3DResolver _defaultViewManager3DResolve = new DefaultViewManager3DResolver();

        /// <summary>
        /// Backing of the property <see cref="Mode2D"/>, do not directly modify this property!
        /// </summary>
        private bool _mode2D;

        /// <summary>
        /// Raised after a camera event.
        /// </summary>
        private ViewChangedDelegate changed;

        /// <summary>
        /// Raised when view manager is about to change view parameter.
        /// </summary>
        private Action<ContextView> changing;

        private BaseCamera currentCamera;

        /// <summary>
        /// Stores the synchronization state and the synchronization parameters of this view.
        /// </summary>
        private readonly AcceptanceObject acceptanceObject;

        /// <summary>
        /// Method provider of the <see cref="Camera2D"/> and the <see cref="Camera3D"/>.
        /// </summary>
        private readonly IDataScalingOwner owner;

        /// <summary>
        /// Device ratio info provider of the <see cref="Camera2D"/> and the <see cref="Camera3D"/>.
        /// </summary>
        private readonly IScreenRatioInfo ratioInfo;

        /// <summary>
        /// The view manager, which allows to manipulate a 2d view in the <see cref="Chart"/>.
        /// </summary>
        public IViewManager2D ViewManager2D { get => viewManager2D; private set => viewManager2D = value; }

        /// <summary>
        /// The view manager, which allows to manipulate a 3d view in the <see cref="Chart"/>.
        /// </summary>
        public IViewManager3D ViewManager3D { get => viewManager3D; private set => viewManager3D = value; }

        /// <summary>
        /// The view manager, which allows to manipulate the view in the <see cref="Chart"/>.
        /// </summary>
        public IViewManager CurrentViewManager { get => viewManagerBase; private set => viewManagerBase = value; }

        public IViewManager2DResolver CustomViewManager2DResolver { get => viewManager2DResolver; set { viewManager2DResolver = value ?? DefaultView2DOptions; Get2DView(); } }
        public IViewManager3DResolver CustomViewManager3DResolver { get => viewManager3DResolver; set { viewManager3DResolver = value ?? DefaultView3DOptions; Get3DView(); } }

        /// <summary>
        /// Gets the default resolver of the 2d view manager.
        /// </summary>
        public DefaultViewManager2DResolver DefaultView2DOptions => _defaultViewManager2DResolver;

        /// <summary>
        /// Gets the default resolver of the 3d view manager.
        /// </summary>
        public DefaultViewManager3DResolver DefaultView3DOptions => _defaultViewManager3DResolve;

        /// <summary>
        /// If true, the default view still has to be set up.
        /// </summary>
        public bool ViewRequiresCalculation => !defaultViewReceived || canCancelRequest;

        /// <summary>
        /// Activates the 2d view if true, and the 3d view if false.
        /// </summary>
        public bool Mode2D
        {
            get => _mode2D;
            set
            {
                if (value == _mode2D) return;
                _mode2D = value;
                if (_mode2D)
                {
                    CurrentCamera = Camera2D;
                    CurrentViewManager = ViewManager2D;
                }
                else
                {
                    CurrentCamera = Camera3D;
                    CurrentViewManager = ViewManager3D;
                }
                CurrentViewManager.ViewManagerActivated();
                OnPropertyChanged(nameof(Mode2D));
            }
        }

        /// <summary>
        /// Determines whether the view is synchronized immediately when
        /// <see cref="AddSynchronizationView(ContextView)"/> is called.
        /// </summary>
        public bool SynchronizeOnAdd
        {
            get => acceptanceObject.SynchronizeOnAdd;
            set
            {
                if (acceptanceObject.SynchronizeOnAdd == value) return;
                acceptanceObject.SynchronizeOnAdd = value;
                OnPropertyChanged(nameof(SynchronizeOnAdd));
            }
        }

        /// <summary>
        /// Raised after a camera event.
        /// </summary>
        public event ViewChangedDelegate Changed
        {
            add
            {
                ViewChangedDelegate @new, previous, old = changed;
                do
                {
                    previous = old;
                    @new = previous + value;
                    old = System.Threading.Interlocked.CompareExchange(ref changed, @new, previous);
                } while (!ReferenceEquals(old, previous));
            }
            remove
            {
                ViewChangedDelegate @new, previous, old = changed;
                do
                {
                    previous = old;
                    @new = previous - value;
                    old = System.Threading.Interlocked.CompareExchange(ref changed, @new, previous);
                } while (!ReferenceEquals(old, previous));
            }
        }

        /// <summary>
        /// Raised when the view is about to change.
        /// </summary>
        public event Action<ContextView> Changing
        {
            add
            {
                Action<ContextView> @new, previous, old = changing;
                do
                {
                    previous = old;
                    @new = previous + value;
                    old = System.Threading.Interlocked.CompareExchange(ref changing, @new, previous);
                } while (!ReferenceEquals(old, previous));
            }
            remove
            {
                Action<ContextView> @new, previous, old = changing;
                do
                {
                    previous = old;
                    @new = previous - value;
                    old = System.Threading.Interlocked.CompareExchange(ref changing, @new, previous);
                } while (!ReferenceEquals(old, previous));
            }
        }

        /// <summary>
        /// Gets the currently working <see cref="BaseCamera"/>.
        /// </summary>
        public BaseCamera CurrentCamera { get => currentCamera; private set => currentCamera = value; }

        /// <summary>
        /// Gets the instance of the <see cref="Camera2D"/>.
        /// </summary>
        public Camera2D Camera2D { get; }

        /// <summary>
        /// Gets the instance of the <see cref="Camera3D"/>.
        /// </summary>
        public Camera3D Camera3D { get; }

        /// <summary>
        /// Controls the parameters of the <see cref="Camera2D"/> and the <see cref="Camera3D"/>.
        /// </summary>
        public SynchronizationOptions SynchronizationOptions { get => acceptanceObject.synchronizationOptions; set => acceptanceObject.synchronizationOptions = value; }

        /// <summary>
        /// Creates the view context with its 2d and 3d cameras.
        /// </summary>
        /// <param name="presentationTracker"></param>
        /// <param name="creator"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContextView(PresentationTracker presentationTracker, IViewMarginsInitializer creator)
        {
            this.presentationTracker = presentationTracker;
            ViewManager2D = null;
            creationArgument = creator.Create(this);
            owner = creationArgument.DataScalingOwner;
            ratioInfo = creationArgument.ScreenRatioInfo;
            acceptanceObject = new AcceptanceObject(this, owner, ResetEvents);
            Camera2D = new Camera2D(presentationTracker, OnFire, OnTryReplyAccepted, OnFinish, ResetEvents);
            Camera3D = new Camera3D(presentationTracker, OnFire, OnTryReplyAccepted, OnFinish);
            _mode2D = false;
            CurrentCamera = Camera3D;
            CustomViewManager2DResolver = DefaultView2DOptions;
            CustomViewManager3DResolver = DefaultView3DOptions;
            RequestForSetDefaultView();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewManagerChanged()
        {
            if (_mode2D)
                CurrentViewManager = ViewManager2D;
            else
                CurrentViewManager = ViewManager3D;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetEvents()
        {
            canCancelRequest = false;
        }

        /// <summary>
        /// Sets default settings of the 2d or 3d view containing in <see cref="ViewManager2D"/> and <see cref="ViewManager3D"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFinish()
        {
            if (defaultViewReceived) return;
            if (canCancelRequest)
            {
                if (_mode2D)
                    ViewManager2D.SetupDefaultView();
                else
                    ViewManager3D.SetupDefaultView(ratioInfo.GetScreenRatioWidthDevByHeight());
                canCancelRequest = false;
            }
            acceptanceObject.TryReplyAccepted();
            defaultViewReceived = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTryReplyAccepted()
        {
            if (defaultViewReceived) changing?.Invoke(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFire(bool useEvent)
        {
            acceptanceObject.BroadcastChange();
            defaultViewReceived = true;
            changed?.Invoke(this, useEvent);
            if (useEvent) presentationTracker.TryRaiseChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnViewChanged()
        {
            OnTryReplyAccepted();
            presentationTracker.TryRaiseChanged();
        }

        /// <summary>
        /// Requests the view managers to set up the default view. The view will be changed after
        /// the next view refresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestForSetDefaultView()
        {
            OnTryReplyAccepted();
            defaultViewReceived = false;
            canCancelRequest = true;
            presentationTracker.TryRaiseChanged();
        }

        /// <summary>
        /// Synchronizes this view with the changes of the given view.
        /// </summary>
        /// <param name="masterView"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddSynchronizationView(ContextView masterView)
        {
            acceptanceObject.AddSynch(masterView.acceptanceObject);
        }

        /// <summary>
        /// Stops the synchronizing of the contexes by removing the event. 
        /// </summary>
        /// <param name="masterView"></param>
        /// <returns>True if the view was removed, false otherwise.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RemoveSynchronizationView(ContextView masterView)
        {
            return acceptanceObject.RemoveSynch(masterView.acceptanceObject);
        }

        /// <summary>
        /// Assignes a new instance of <see cref="IViewManager2D"/> to <see cref="ViewManager2D"/> by calling <see cref="IViewManager2DResolver.Resolve(ContextView, ViewManagerCreationArgument)"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Get2DView()
        {
            var mgr = viewManager2DResolver.Resolve(this, creationArgument);
            ViewManager2D = mgr ?? throw new ArgumentException("cannot set null object to ViewManager2D.");
            OnViewManagerChanged();
        }

        /// <summary>
        /// Assignes a new instance of <see cref="IViewManager3D"/> to <see cref="ViewManager3D"/> by calling <see cref="IViewManager3DResolver.Resolve(ContextView, ViewManagerCreationArgument)"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Get3DView()
        {
            var mgr = viewManager3DResolver.Resolve(this, creationArgument);
            ViewManager3D = mgr ?? throw new ArgumentException("cannot set null object to ViewManager2D.");
            OnViewManagerChanged();
        }

        /// <summary>
        /// Keeps track of the views this view is synchronized with and applies their changes.
        /// </summary>
        private class AcceptanceObject
        {
            private event Action<AcceptanceObject, SynchronizationVisit> Synchronized;

            private readonly ContextView contextView;
            private readonly IDataScalingOwner scalingOwner;
            private readonly HashSet<ContextView> visitedViews;
            private readonly List<ContextView> masterViews;
            private readonly List<ContextView> pendingViews;
            private readonly Action resetRequest;
            private bool synchronizeOnAdd;
            public SynchronizationOptions synchronizationOptions;

            public bool SynchronizeOnAdd
            {
                get => synchronizeOnAdd;
                set => synchronizeOnAdd = value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public AcceptanceObject(ContextView contextView, IDataScalingOwner scalingOwner, Action resetRequest)
            {
                visitedViews = new HashSet<ContextView>();
                masterViews = new List<ContextView>();
                pendingViews = new List<ContextView>();
                synchronizationOptions = new SynchronizationOptions
                {
                    Synch2DAxes2DModeFlag = Synch2DAxesFlag.XYZ,
                    Synch2DProjection = false,
                    Synch3DType = Synch3DType.Full
                };
                this.contextView = contextView;
                this.scalingOwner = scalingOwner;
                this.resetRequest = resetRequest;
            }

            /// <summary>
            /// Applies the pending changes of the synchronized views to the own camera.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void TryReplyAccepted()
            {
                while (pendingViews.Count != 0)
                {
                    var source = pendingViews[0];
                    pendingViews.RemoveAt(0);
                    if (CanSynchronize(source, null, out var axes))
                    {
                        if (contextView.Mode2D)
                            contextView.Camera2D.SynchronizeWith(source.Camera2D, ref synchronizationOptions, axes);
                        else
                            contextView.Camera3D.SynchronizeWith(source.Camera3D, ref synchronizationOptions);
                    }
                }
                pendingViews.Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private Synch2DAxesFlag GetSynchronizedAxes(ContextView source)
            {
                return GetMatchingAxes(synchronizationOptions.Synch2DAxes2DModeFlag, in scalingOwner.DataScales3, in source.owner.DataScales3);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool CanSynchronize(ContextView source, SynchronizationVisit? visit, out Synch2DAxesFlag axes)
            {
                bool mode2D = contextView.Mode2D;
                if (mode2D != source._mode2D || visit.HasValue && visit.Value.Visited.Contains(contextView))
                {
                    axes = Synch2DAxesFlag.None;
                    return false;
                }
                if (mode2D)
                {
                    axes = GetSynchronizedAxes(source);
                    if (axes == 0) return false;
                }
                else
                {
                    axes = Synch2DAxesFlag.None;
                    if (!scalingOwner.DataScales3.Equals(in source.owner.DataScales3)) return false;
                }
                return true;
            }

            /// <summary>
            /// Notifies the synchronized views that this view has changed.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void BroadcastChange()
            {
                pendingViews.Clear();
                Propagate(null);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void Propagate(SynchronizationVisit? visit)
            {
                if (visit.HasValue)
                {
                    var current = visit.Value;
                    current.Visited.Add(contextView);
                    Synchronized?.Invoke(this, current);
                    return;
                }
                var created = new SynchronizationVisit(visitedViews);
                created.Visited.Add(contextView);
                Synchronized?.Invoke(this, created);
                visitedViews.Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnMasterSynchronized(AcceptanceObject master, SynchronizationVisit visit)
            {
                if (CanSynchronize(master.contextView, visit, out _))
                {
                    contextView.OnViewChanged();
                    contextView.defaultViewReceived = false;
                    pendingViews.Add(master.contextView);
                    Propagate(visit);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddSynch(AcceptanceObject master)
            {
                master.Synchronized += OnMasterSynchronized;
                masterViews.Add(master.contextView);
                if (SynchronizeOnAdd)
                {
                    resetRequest();
                    OnMasterSynchronized(master, new SynchronizationVisit(visitedViews));
                    visitedViews.Clear();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool RemoveSynch(AcceptanceObject master)
            {
                master.Synchronized -= OnMasterSynchronized;
                if (pendingViews.Contains(master.contextView))
                    TryReplyAccepted();
                return masterViews.Remove(master.contextView);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Synch2DAxesFlag GetMatchingAxes(Synch2DAxesFlag axes, in Scales scale1, in Scales scales2)
            {
                int mask = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (scale1[i] == scales2[i])
                        mask |= 1 << i;
                }
                return (Synch2DAxesFlag)(mask & (int)axes);
            }

            /// <summary>
            /// Holds the views already reached while a change is propagated.
            /// </summary>
            private struct SynchronizationVisit
            {
                public readonly HashSet<ContextView> Visited;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public SynchronizationVisit(HashSet<ContextView> visited)
                {
                    Visited = visited;
                }
            }
        }
    }
}
