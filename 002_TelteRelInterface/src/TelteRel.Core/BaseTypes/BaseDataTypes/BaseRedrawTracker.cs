/*
 * Three disposable trackers subscribe to a PropertyChanged event in their constructor and
 * unsubscribe in Dispose. BaseRedrawTracker reports a presentation change only for property names
 * in its set. SurrogateTracker dispatches each name to a matching action that receives the
 * surrogate. EmptyTracker is a shared tracker whose Dispose does nothing.
 */
using TelteRel.Core.DataManagement;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TelteRel.Core.BaseTypes.BaseDataTypes
{
   public class BaseRedrawTracker : IDisposable
   {
      readonly INotifyPropertyChanged propertyChangedEventRaiser;
      /// <summary>
      /// Names are matched exactly by the set's comparer. A changed property whose name is not in
      /// the set is ignored.
      /// </summary>
      readonly HashSet<string> names;
      readonly IPresentationTracker presentationTracker;

      public BaseRedrawTracker(INotifyPropertyChanged data, HashSet<string> names, IPresentationTracker presentationTracker)
      {
         propertyChangedEventRaiser = data;
         this.names = names;
         this.presentationTracker = presentationTracker;

         // The data object keeps a reference to this tracker through the handler until Dispose
         // removes it.
         data.PropertyChanged += OnPropertyChanged;
      }

      void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (names.Contains(e.PropertyName))
            Redraw();
      }

      /// <summary>
      /// Protected, so derived trackers can request a redraw for reasons other than a watched
      /// property change.
      /// </summary>
      protected void Redraw()
      {
         presentationTracker.PresentationChanged();
      }

      public virtual void Dispose()
      {
         propertyChangedEventRaiser.PropertyChanged -= OnPropertyChanged;
      }
   }

   public class SurrogateTracker<TSurrogate, TData>: IDisposable
      where TSurrogate : BaseDataSurrogate<TData>
      where TData : INotifyPropertyChanged
   {
      readonly TSurrogate surrogate;
      readonly Dictionary<string, Action<TSurrogate>> handlers;

      public SurrogateTracker(TSurrogate container, Dictionary<string, Action<TSurrogate>> handlers)
      {
         surrogate = container;
         this.handlers = handlers;
         
         var data = container.Data;
         // Subscribes to the Data of the container given here. Dispose later reads surrogate.Data
         // again to unsubscribe.
         data.PropertyChanged += OnPropertyChanged;
      }

      void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Names that have no entry in the dictionary are ignored. A matching action receives the
         // surrogate, not the raw data.
         if (handlers.TryGetValue(e.PropertyName, out var action))
            action(surrogate);
      }

      public void Dispose()
      {
         var data = surrogate.Data;
         data.PropertyChanged -= OnPropertyChanged;
      }
   }

   public class EmptyTracker : IDisposable
   {
      /// <summary>
      /// A single shared instance with a no-op Dispose can be handed out wherever a tracker is
      /// required but there is nothing to watch.
      /// </summary>
      static readonly EmptyTracker instance = new EmptyTracker();
      public static EmptyTracker Instance => instance;

      private EmptyTracker()
      {
      }

      public void Dispose()
      {
      }
   }
}
