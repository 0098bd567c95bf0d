/*
 * Tracks the object held by one property of a change-notifying data object and keeps side effects
 * attached to whichever object that property holds. BaseTracker listens to PropertyChanged,
 * filters on the accessor's member name, and routes each new value to an engage, reset or release
 * hook. BaseSurrogateTracker fills those hooks by engaging and releasing a surrogate through the
 * chart core's SurrogateManager. The reader trackers forward DataChanged and, for value readers,
 * DenormalizationRangeChanged to the presentation tracker, and the position variants pass the
 * surrogate's initial bounds cache to a bounds tracker. Activate must be called to engage a value
 * that is already present.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.RenderDataBoundsTracking;
using TelteRel.Interface;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData.BaseTypes;

namespace TelteRel.Core.Presenters.Misc;

// данный класс предназначен для отслеживания момента, когда меняется объект, хранимый в левой части выражения ReaderAccessor,
// в нём содержатся общие для всех подобных трекеров методы
public class BaseTracker<TData, TInstance>
    : IDisposable
    where TData : INotifyPropertyChanged
    where TInstance : class?
{
    protected readonly TData Data;
    protected TInstance? Instance {get; private set;}
    private readonly string instancePropertyName;
    private readonly Func<TData, TInstance?> instanceAccessor;

    public BaseTracker(TData data, Expression<Func<TData, TInstance?>> instanceAccessor)
    {
        Data = data;
        // The accessor must be a plain member access such as x => x.Prop. Any other body fails
        // this cast with InvalidCastException. HandlePropertyChanged compares notifications
        // against the member name taken here.
        instancePropertyName = ((MemberExpression)instanceAccessor.Body).Member.Name;
        this.instanceAccessor = instanceAccessor.Compile();
        // Changes are followed from construction on, but a value that is already present is only
        // engaged by Activate.
        Data.PropertyChanged += HandlePropertyChanged;
    }

    /// <summary>
    /// Goes through UpdateInstance, which runs the engage hook without releasing anything held
    /// before.
    /// </summary>
    public void Activate() => UpdateInstance(instanceAccessor(Data));
    public virtual void Dispose()
    {
        // The release hook runs while Instance still holds the object, so overrides can
        // unsubscribe from it before the data subscription is dropped.
        if(Instance != null) OnPropertyReleaseInner(true);
        Data.PropertyChanged -= HandlePropertyChanged;
    }

    /// <summary>
    /// Used only when moving from no instance to one. A null value leaves Instance null and skips
    /// the engage hook.
    /// </summary>
    private void UpdateInstance(TInstance? value)
    {
        Instance = value;
        if(Instance == null) return;
        OnPropertyEngageInner();
    }

    private void ResetInstance(TInstance? value)
    {
        var lastObject = Instance;
        Instance = value;
        // Instance already holds the new object when the hook runs, and the previous one is passed
        // in, so overrides see both.
        OnPropertyResetInner(lastObject!);
    }

    private void ReleaseInstance(bool isDisposing)
    {
        if(Instance == null) return;
        // The hook runs before Instance is cleared, so overrides can still reach the object being
        // released. With Instance already null this does nothing.
        OnPropertyReleaseInner(isDisposing);
        Instance = default;
    }

    protected virtual void OnPropertyResetInner(TInstance lastObject) { }
    protected virtual void OnPropertyReleaseInner(bool isDisposing) { }
    protected virtual void OnPropertyEngageInner() { }

    private void HandlePropertyChanged(object? _, PropertyChangedEventArgs e)
    {
        // A null or empty property name, the usual "all properties changed" signal, also fails
        // this check and is ignored.
        if(e.PropertyName != instancePropertyName) return;
        var newValue = instanceAccessor(Data);
        // There are three transitions: any value to null releases, null to an object engages, and
        // object to object resets. Assigning the same reference again still takes the reset path.
        if(newValue == null)
        {
            ReleaseInstance(false);
            return;
        }
        if(Instance == null)
        {
            UpdateInstance(newValue);
            return;
        }
        ResetInstance(newValue);
    }
}

// данный класс предназначен для отслеживания момента, когда меняется объект, хранимый в левой части выражения ReaderAccessor,
// в нём содержатся общие для всех подобных трекеров плюс обобщённые версии методов
public class BaseSurrogateTracker<TData, TSurrogate, TInstance>(
    TData data,
    ChartCore chartCore,
    IPresentationTracker presentationTracker,
    Expression<Func<TData, TInstance?>> instanceAccessor)
    : BaseTracker<TData, TInstance>(data, instanceAccessor)
    where TData : INotifyPropertyChanged
    where TSurrogate : class, IDisposable
    where TInstance : class?
{
    /// <summary>
    /// Engage and release both pass the instance object, so the surrogate engaged for an instance
    /// is released by passing that same instance on the next reset or release.
    /// </summary>
    private readonly SurrogateManager surrogateManager = chartCore.SurrogateManager;
    protected readonly IPresentationTracker PresentationTracker = presentationTracker;
    public TSurrogate? Surrogate {get; private set;} // также нужный геттер извне

    protected override void OnPropertyResetInner(TInstance lastObject)
    {
        // The new surrogate is engaged before the old one is released, with ResetInner in between.
        // An override therefore gets the old surrogate, not yet released, while Surrogate already
        // holds the new one.
        var lastSurrogate = Surrogate;
        Surrogate = surrogateManager.EngageSurrogate<TSurrogate>(Instance!);
        ResetInner(lastObject, lastSurrogate!);
        surrogateManager.ReleaseSurrogate(lastObject);
    }

    protected override void OnPropertyReleaseInner(bool isDisposing)
    {
        // The subclass unhooks first, while Instance and Surrogate are still set, and then the
        // surrogate goes back to the manager.
        ReleaseInner(isDisposing);
        surrogateManager.ReleaseSurrogate(Instance!);
        Surrogate = null;
    }

    protected override void OnPropertyEngageInner()
    {
        // Surrogate is assigned before EngageInner, so overrides such as the position tracker's
        // can read it.
        Surrogate = surrogateManager.EngageSurrogate<TSurrogate>(Instance!);
        EngageInner();
    }

    protected virtual void ResetInner(TInstance lastObject, TSurrogate lastSurrogate){}
    protected virtual void ReleaseInner(bool isDisposing){}
    protected virtual void EngageInner(){}
}

// выбирается трекер для тех классов, которые поддерживают интерфейс чтения с форматированием
public class BaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(
    TData data,
    ChartCore chartCore,
    IPresentationTracker presentationTracker,
    Expression<Func<TData, TInstance?>> instanceAccessor)
    : BaseSurrogateTracker<TData, TSurrogate, TInstance>(data, chartCore, presentationTracker, instanceAccessor)
    where TData : INotifyPropertyChanged
    where TSurrogate : class, IDisposable
    where TInstance : class?, IDataReader<TWriter>
    where TWriter : class?
{
    /// <summary>
    /// Each DataChanged of the reader only signals the presentation tracker. The writer argument is
    /// ignored.
    /// </summary>
    protected override void EngageInner() => Instance!.DataChanged += HandleDataChanged;

    /// <summary>
    /// BaseTracker resets only between two non-null values, so Instance is set here and the handler
    /// moves from the old reader to the new one.
    /// </summary>
    protected override void ResetInner(TInstance lastObject, TSurrogate lastSurrogate)
    {
        lastObject.DataChanged -= HandleDataChanged;
        Instance.DataChanged += HandleDataChanged;
    }

    protected override void ReleaseInner(bool isDisposing) => Instance!.DataChanged -= HandleDataChanged;

    private void HandleDataChanged(object _, TWriter __) => PresentationTracker.PresentationChanged();
}

// выбирается трекер для тех классов, которые поддерживают интерфейс чтения ещё и значений с форматированием
public class ValueBaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(
    TData data,
    PresenterCreationArg presenterCreationArg,
    Expression<Func<TData, TInstance?>> readerAccessor)
    : BaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(data, presenterCreationArg.ChartCore, presenterCreationArg.PresentationTracker, readerAccessor)
    where TData : INotifyPropertyChanged
    where TSurrogate : class, IDisposable
    where TInstance : class?, IValueDataReader<TWriter>
    where TWriter : class?
{
    protected override void EngageInner()
    {
        // The base DataChanged subscription comes first. The cast below requires the reader to
        // implement IDenormalizationRangeOwner, and otherwise throws InvalidCastException at
        // engage time.
        base.EngageInner();
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged += HandleValueDataChanged;
    }
    
    protected override void ResetInner(TInstance lastObject, TSurrogate lastSurrogate)
    {
        base.ResetInner(lastObject, lastSurrogate);
        ((IDenormalizationRangeOwner)lastObject).DenormalizationRangeChanged -= HandleValueDataChanged;
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged += HandleValueDataChanged;
    }

    /// <summary>
    /// Unhooks in the reverse order of EngageInner, before the base drops DataChanged and the
    /// surrogate is released.
    /// </summary>
    protected override void ReleaseInner(bool isDisposing)
    {
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged -= HandleValueDataChanged;
        base.ReleaseInner(isDisposing);
    }

    private void HandleValueDataChanged(object _, EventArgs __) => PresentationTracker.PresentationChanged();
}

// выбирается трекер для тех классов, которые поддерживают интерфейс чтения с форматированиеми и имеют кэш границ
public class PositionBaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(
    TData data,
    PresenterCreationArg presenterCreationArg,
    Expression<Func<TData, TInstance?>> readerAccessor,
    ParentInfo parentInfo)
    : BaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(data, presenterCreationArg.ChartCore, presenterCreationArg.PresentationTracker, readerAccessor)
    where TData : RenderData
    where TSurrogate : class, IDisposable, IInitialBoundsCacheOwner
    where TInstance : class?, IDataReader<TWriter>
    where TWriter : class?
{
    /// <summary>
    /// Built with the tracker from the render data, the creation arguments and the parent info, so
    /// it exists before any instance is engaged.
    /// </summary>
    public readonly BaseRenderDataBoundsTracker BoundsTracker = RenderDataBoundsResolver.CreateBoundsManager(data, null, presenterCreationArg, parentInfo);

    public override void Dispose()
    {
        base.Dispose();
    }

    protected override void EngageInner()
    {
        base.EngageInner();
        // Surrogate was set before EngageInner was called, so the bounds tracker is pointed at the
        // current surrogate's cache.
        BoundsTracker.SetInitialBoundsKeeper(Surrogate!.InitialBoundsCache);
    }
    
    protected override void ResetInner(TInstance lastObject, TSurrogate lastSurrogate)
    {
        base.ResetInner(lastObject, lastSurrogate);
        // Surrogate is already the new one here, so the bounds tracker switches caches before the
        // old surrogate is released.
        BoundsTracker.SetInitialBoundsKeeper(Surrogate!.InitialBoundsCache);
    }

    protected override void ReleaseInner(bool isDisposing)
    {
        // A plain release clears the keeper so the bounds tracker stops holding the released
        // surrogate's cache. During Dispose the keeper is left as it is.
        if(!isDisposing) BoundsTracker.SetInitialBoundsKeeper(null);
        base.ReleaseInner(isDisposing);
    }
}

// выбирается трекер для тех классов, которые поддерживают интерфейс чтения с форматированиеми и имеют кэш границ и поддерживают чтение значений
public class PositionsAndValuesBaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(
    TData data,
    PresenterCreationArg presenterCreationArg,
    Expression<Func<TData, TInstance?>> readerAccessor,
    ParentInfo parentInfo)
    : PositionBaseSurrogateReaderTracker<TData, TSurrogate, TWriter, TInstance>(data, presenterCreationArg, readerAccessor, parentInfo)
    where TData : RenderData
    where TSurrogate : class, IDisposable, IInitialBoundsCacheOwner
    where TInstance : class?, IValueDataReader<TWriter>
    where TWriter : class?
{
    protected override void EngageInner()
    {
        // Adds the same denormalization range subscription as the value tracker on top of the
        // position handling.
        base.EngageInner();
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged += HandleValueDataChanged;
    }
    
    protected override void ResetInner(TInstance lastObject, TSurrogate lastSurrogate)
    {
        base.ResetInner(lastObject, lastSurrogate);
        ((IDenormalizationRangeOwner)lastObject).DenormalizationRangeChanged -= HandleValueDataChanged;
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged += HandleValueDataChanged;
    }

    protected override void ReleaseInner(bool isDisposing)
    {
        ((IDenormalizationRangeOwner)Instance!).DenormalizationRangeChanged -= HandleValueDataChanged;
        base.ReleaseInner(isDisposing);
    }

    private void HandleValueDataChanged(object _, EventArgs __) => PresentationTracker.PresentationChanged();
}
