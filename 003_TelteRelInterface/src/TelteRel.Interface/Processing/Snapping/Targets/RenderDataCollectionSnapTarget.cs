/*
 * Turns an observable collection of RenderData items into a snap target. The SnapData setter and
 * the CollectionChanged handler keep a subscription on the items in the collection. Through it, a
 * visibility or transform change on a plain item re-raises this target's SnapChange, as does a
 * transform change or SnapChange on a nested snap target. ExtractSnapPoints walks the visible
 * items: it submits the translation of each plain item and delegates to nested targets. Large
 * collections go through SnapParallelHelper.
 */
namespace TelteRel.Interface.Processing.Snapping.Targets
{
    using System;
    using System.Collections.Specialized;
    using System.Collections.ObjectModel;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.PresentationData.BaseTypes;
    using System.ComponentModel;

    public class RenderDataCollectionSnapTarget : BaseNotifyProperty, ISnapTarget
    {
        private ObservableCollection<RenderData> snapData;

        public event EventHandler SnapChange;

        public ObservableCollection<RenderData> SnapData
        {
            get
            {
                return this.snapData;
            }
            set
            {
                // The old collection and its items are unsubscribed before the new ones are
                // subscribed, so items in a dropped collection stop raising this target's
                // SnapChange.
                if (this.snapData != value)
                {
                    this.OnPropertyChanging("SnapData");
                    if (this.snapData != null)
                    {
                        this.snapData.CollectionChanged -= this.SnapData_CollectionChanged;
                        foreach (var data in this.snapData)
                        {
                            this.RenderData_Unsubscribe(data);
                        }
                    }
                    this.snapData = value;
                    if (this.snapData != null)
                    {
                        this.snapData.CollectionChanged += this.SnapData_CollectionChanged;
                        foreach (var data in this.snapData)
                        {
                            this.RenderData_Subscribe(data);
                        }
                    }
                    this.OnSnapChange();
                    this.OnPropertyChanged("SnapData");
                }
            }
        }

        public RenderDataCollectionSnapTarget()
        {

        }

        public RenderDataCollectionSnapTarget(System.Collections.Generic.IEnumerable<RenderData> renderData)
        {
            // Going through the setter subscribes every copied item.
            this.SnapData = new ObservableCollection<RenderData>(renderData);
        }

        ~RenderDataCollectionSnapTarget()
        {
            if (this.snapData == null)
            {
                return;
            }
            this.snapData.CollectionChanged -= this.SnapData_CollectionChanged;
            foreach (var data in this.snapData)
            {
                this.RenderData_Unsubscribe(data);
            }
        }

        private void OnSnapChange()
        {
            var handler = this.SnapChange;
            if (handler == null)
            {
                return;
            }
            handler(this, EventArgs.Empty);
        }

        private void OnItemSnapChange()
        {
            // Used for changes inside an item; unlike OnSnapChange, it passes null event args.
            var handler = this.SnapChange;
            if (handler == null)
            {
                return;
            }
            handler(this, null);
        }

        private void SnapData_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Move changes no membership, so it needs no resubscribe; every action still ends in
            // OnSnapChange.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (RenderData data in e.NewItems)
                    {
                        this.RenderData_Subscribe(data);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (RenderData data in e.OldItems)
                    {
                        this.RenderData_Unsubscribe(data);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (RenderData data in e.OldItems)
                    {
                        this.RenderData_Unsubscribe(data);
                    }
                    foreach (RenderData data in e.NewItems)
                    {
                        this.RenderData_Subscribe(data);
                    }
                    break;
            }
            this.OnSnapChange();
        }

        private void RenderData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only these two properties change whether or where Extract submits a plain item.
                case "IsVisible":
                case "Transform":
                    this.OnItemSnapChange();
                    break;
            }
        }

        private void SnapTarget_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // For nested targets, only Transform is watched here; their other changes arrive
                // through SnapTarget_SnapChange.
                case "Transform":
                    this.OnItemSnapChange();
                    break;
            }
        }

        private void SnapTarget_SnapChange(object sender, EventArgs e)
        {
            this.OnItemSnapChange();
        }

        private void RenderData_Subscribe(RenderData data)
        {
            // RenderData_Unsubscribe makes the same ISnapTarget test, so the handlers it removes
            // match the ones added here.
            ISnapTarget snapTarget = data as ISnapTarget;
            if (snapTarget == null)
            {
                data.PropertyChanged += this.RenderData_PropertyChanged;
            }
            else
            {
                data.PropertyChanged += this.SnapTarget_PropertyChanged;
                snapTarget.SnapChange += this.SnapTarget_SnapChange;
            }
        }

        private void RenderData_Unsubscribe(RenderData data)
        {
            ISnapTarget snapTarget = data as ISnapTarget;
            if (snapTarget == null)
            {
                data.PropertyChanged -= this.RenderData_PropertyChanged;
            }
            else
            {
                data.PropertyChanged -= this.SnapTarget_PropertyChanged;
                snapTarget.SnapChange -= this.SnapTarget_SnapChange;
            }
        }

        private void Extract(Vector3F point, int offset, int count, ISnapContext context)
        {
            // Covers indices offset through offset + count - 1 of SnapData.
            for (int i = offset; i < offset + count; i++)
            {
                var data = this.SnapData[i];
                if (!data.IsVisible)
                {
                    continue;
                }

                ISnapTarget snapTarget = data as ISnapTarget;
                if (snapTarget == null)
                {
                    // A plain item adds one point, the translation of its transform, and the item
                    // itself is attached to it.
                    var pos = data.Transform.GetTranslation();
                    context.SubmitPoint(new SnapData(pos, data));
                }
                else
                {
                    // A nested target gets the query point and submits its own points to the same
                    // context.
                    snapTarget.ExtractSnapPoints(point, context);
                }
            }
        }

        public void ExtractSnapPoints(Vector3F point, ISnapContext context)
        {
            if (this.SnapData == null)
            {
                return;
            }

            // Example: with 8 processors the parallel path starts at 400 items, while 399 items
            // are handled in one call on this thread.
            if (this.SnapData.Count >= Environment.ProcessorCount * 50)
            {
                // The callback extracts the from/count range it is given into the context the
                // helper passes it, not the outer context variable.
                SnapParallelHelper.Process(this.SnapData.Count, Environment.ProcessorCount, context, (index, from, count, sharedContext) =>
                {
                    this.Extract(point, from, count, sharedContext);
                });
            }
            else
            {
                this.Extract(point, 0, this.SnapData.Count, context);
            }
        }
    }
}
