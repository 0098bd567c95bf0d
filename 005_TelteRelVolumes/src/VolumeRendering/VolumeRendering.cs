/*
 * Registers the volume rendering types with the host's resolvers when Register runs. It supplies
 * one shader adapter factory, four surrogate factories, five presenter factories, four editor
 * builders and four preview tracker factories, each keyed by the data type it serves. Every
 * factory is an instance method on the single RegistrationFactories object, wrapped in a delegate
 * that is built on first use and then kept in a static field, so later registrations pass the same
 * delegate. Preview trackers share two static drawers and two static property-name sets that the
 * static constructor builds once. Editor builders assemble property pages from expression trees
 * over getters looked up by name.
 */
namespace VolumeRendering{ internal class VolumeRenderingRegistrar: TelteRel.Core.BaseTypes.Registerer{
/// <summary>
/// Used by the iso ray casting preview tracker. It is built with a delegate to CreatePreviewBitmap
/// rather than with a bitmap, so the image comes from that method whenever the drawer calls the
/// delegate.
/// </summary>
private static readonly  TelteRel.Core.Legend.Previews.Drawers.SingleColorPreviewDrawer SingleColorDrawer;

/// <summary>
/// One instance shared by the section, ray casting and IP ray casting preview trackers. The
/// INotifyPropertyChanged type argument lets it take any of those data types, because each is
/// passed where that interface is expected.
/// </summary>
private static readonly  TelteRel.Core.Legend.Previews.Drawers.ColorLegendPreviewDrawer<System.ComponentModel.INotifyPropertyChanged> ColorLegendDrawer;

/// <summary>
/// Passed to the same three trackers as ColorLegendDrawer. It is created empty and nothing in this
/// class adds to it, so those trackers receive no property names from here.
/// </summary>
private static readonly  System.Collections.Generic.HashSet<string> ColorLegendTrackedProperties;

/// <summary>
/// Holds one property name, read from the string table at key 0. That is the same key
/// BuildIsoRayCastingEditor uses to label the Color property, and this set goes only to the iso ray
/// casting tracker.
/// </summary>
private static readonly  System.Collections.Generic.HashSet<string> SingleColorTrackedProperties;

/// <summary>
/// Runs the five registration groups in a fixed sequence and does not use the assembly argument.
/// Each group only hands delegates to a resolver. Presenters, surrogates, editors and trackers are
/// built later, when a resolver invokes those delegates.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override void Register(TelteRel.Core.CommonInfrastructure.RegisterDependantAssembley assembly){
RegisterShaderAdapters();
RegisterSurrogates();
RegisterPresenters();
RegisterEditors();
RegisterPreviewTrackers();
}


/// <summary>
/// Registers a factory that builds a VolumeShaderAdapter from the DirectX core the resolver
/// supplies. The null-coalescing assignment creates the delegate on the first call and stores it in
/// ShaderAdapterFactory. A second call finds the field set and passes the stored delegate again
/// instead of allocating a new one. The other Register methods in this class cache their delegates
/// the same way.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void RegisterShaderAdapters(){
TelteRel.Core.DataManagement.ShaderAdapterResolver <  TelteRel.Volumes.Shaders.VolumeShaderAdapter> .Register(VolumeRenderingRegistrar.RegistrationFactories.ShaderAdapterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.ShaderAdapterFactory=new System.Func<TelteRel.Core.DirectX.DirectXCore ,  TelteRel.Volumes.Shaders.VolumeShaderAdapter>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateShaderAdapter)));
}


/// <summary>
/// Registers surrogate factories for geometry, one-dimensional transfer functions, intensity
/// readers and SurrogateKey. Each factory takes the source object plus a SurrogateCreationArg and
/// returns its result typed only as IDisposable.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void RegisterSurrogates(){
TelteRel.Core.CommonInfrastructure.SurrogateResolver.Register<TelteRel.Volumes.Geometry.VolumeGeometry>(VolumeRenderingRegistrar.RegistrationFactories.VolumeGeometrySurrogateFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.VolumeGeometrySurrogateFactory=new TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Volumes.Geometry.VolumeGeometry>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateVolumeGeometrySurrogate)));
TelteRel.Core.CommonInfrastructure.SurrogateResolver.Register<TelteRel.Interface.Data.TransferFunction1D>(VolumeRenderingRegistrar.RegistrationFactories.TransferFunctionSurrogateFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.TransferFunctionSurrogateFactory=new TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Interface.Data.TransferFunction1D>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateTransferFunctionSurrogate)));
TelteRel.Core.CommonInfrastructure.SurrogateResolver.Register<TelteRel.Volumes.DataReaders.IntensityImage3DReader>(VolumeRenderingRegistrar.RegistrationFactories.IntensityReaderSurrogateFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IntensityReaderSurrogateFactory=new TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Volumes.DataReaders.IntensityImage3DReader>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateIntensityReaderSurrogate)));
// The factory registered for SurrogateKey ignores the key it receives. It returns a ray casting
// texture container built from the graphics device in the creation argument, so every SurrogateKey
// request yields such a container.
TelteRel.Core.CommonInfrastructure.SurrogateResolver.Register<VolumeRenderingRegistrar.SurrogateKey>(VolumeRenderingRegistrar.RegistrationFactories.SurrogateKeySurrogateFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.SurrogateKeySurrogateFactory=new TelteRel.Core.CommonInfrastructure.CreateSurrogate<VolumeRenderingRegistrar.SurrogateKey>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateRayCastingTextureContainer)));
}


/// <summary>
/// Registers a presenter factory for each of five render data types: section, iso, plain, shaded
/// and IP ray casting. Each factory receives the data, a PresenterCreationArg and ParentInfo and
/// forwards all three unchanged to the constructor of its presenter.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void RegisterPresenters(){
TelteRel.Core.CommonInfrastructure.PresenterResolver.RegisterPresenterCreator<TelteRel.Volumes.PresentationData.VolumeSection>(VolumeRenderingRegistrar.RegistrationFactories.VolumeSectionPresenterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.VolumeSectionPresenterFactory=new TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeSection>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateVolumeSectionPresenter)));
TelteRel.Core.CommonInfrastructure.PresenterResolver.RegisterPresenterCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingPresenterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingPresenterFactory=new TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateIsoRayCastingPresenter)));
TelteRel.Core.CommonInfrastructure.PresenterResolver.RegisterPresenterCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.RayCastingPresenterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.RayCastingPresenterFactory=new TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateRayCastingPresenter)));
// VolumeShadedRayCasting gets a presenter here, but this class registers no editor and no preview
// tracker for it.
TelteRel.Core.CommonInfrastructure.PresenterResolver.RegisterPresenterCreator<TelteRel.Volumes.PresentationData.VolumeShadedRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.ShadedRayCastingPresenterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.ShadedRayCastingPresenterFactory=new TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeShadedRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateShadedRayCastingPresenter)));
TelteRel.Core.CommonInfrastructure.PresenterResolver.RegisterPresenterCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingPresenterFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingPresenterFactory=new TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateIPRayCastingPresenter)));
}


/// <summary>
/// Registers editor builders for the base VolumeRenderData and three ray casting types.
/// VolumeSection and VolumeShadedRayCasting have no builder of their own among them. Each builder
/// takes the data and a context object; none of the builders here reads the context.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void RegisterEditors(){
TelteRel.Core.Editors.EditorsRegisterer.RegisterEditorCreator<TelteRel.Volumes.PresentationData.VolumeRenderData>(VolumeRenderingRegistrar.RegistrationFactories.RenderDataEditorFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.RenderDataEditorFactory=new TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeRenderData>(VolumeRenderingRegistrar.RegistrationFactories.Instance.BuildRenderDataEditor)));
TelteRel.Core.Editors.EditorsRegisterer.RegisterEditorCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.RayCastingEditorFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.RayCastingEditorFactory=new TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.BuildRayCastingEditor)));
TelteRel.Core.Editors.EditorsRegisterer.RegisterEditorCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingEditorFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingEditorFactory=new TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.BuildIPRayCastingEditor)));
TelteRel.Core.Editors.EditorsRegisterer.RegisterEditorCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingEditorFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingEditorFactory=new TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.BuildIsoRayCastingEditor)));
}


/// <summary>
/// Registers preview tracker factories for four types. The iso variant pairs the single-color
/// property set with the single-color drawer, and the other three pair the empty color legend set
/// with the color legend drawer.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static void RegisterPreviewTrackers(){
TelteRel.Core.CommonInfrastructure.PreviewTrackerResolver.RegisterCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingPreviewTrackerFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IsoRayCastingPreviewTrackerFactory=new TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateIsoRayCastingPreviewTracker)));
TelteRel.Core.CommonInfrastructure.PreviewTrackerResolver.RegisterCreator<TelteRel.Volumes.PresentationData.VolumeSection>(VolumeRenderingRegistrar.RegistrationFactories.VolumeSectionPreviewTrackerFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.VolumeSectionPreviewTrackerFactory=new TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeSection>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateVolumeSectionPreviewTracker)));
TelteRel.Core.CommonInfrastructure.PreviewTrackerResolver.RegisterCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.RayCastingPreviewTrackerFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.RayCastingPreviewTrackerFactory=new TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateRayCastingPreviewTracker)));
TelteRel.Core.CommonInfrastructure.PreviewTrackerResolver.RegisterCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingPreviewTrackerFactory ?? (VolumeRenderingRegistrar.RegistrationFactories.IPRayCastingPreviewTrackerFactory=new TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreateIPRayCastingPreviewTracker)));
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public VolumeRenderingRegistrar(){
}
/// <summary>
/// Initializes static members of the <see cref="VolumeRenderingRegistrar"/> class.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static VolumeRenderingRegistrar(){
// Reading RegistrationFactories.Instance triggers that class's static constructor first, so the
// singleton already exists when its CreatePreviewBitmap method is bound into the delegate.
SingleColorDrawer=new TelteRel.Core.Legend.Previews.Drawers.SingleColorPreviewDrawer(new System.Func<System.Drawing.Bitmap>(VolumeRenderingRegistrar.RegistrationFactories.Instance.CreatePreviewBitmap));
ColorLegendDrawer=new TelteRel.Core.Legend.Previews.Drawers.ColorLegendPreviewDrawer<System.ComponentModel.INotifyPropertyChanged>();
ColorLegendTrackedProperties=new System.Collections.Generic.HashSet<string>();
SingleColorTrackedProperties=new System.Collections.Generic.HashSet<string>{StringTable.ResourceStrings.GetString(0)};
}
/// <summary>
/// A marker type with a private constructor and one instance created by its static constructor. It
/// carries no other state, and in this class it serves only as the type argument under which the
/// texture container surrogate factory is registered.
/// </summary>
public class SurrogateKey{
public static  VolumeRenderingRegistrar.SurrogateKey Instance;

/// <summary>
/// Initializes a new instance of the <see cref="SurrogateKey"/> class.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private SurrogateKey(){
}
/// <summary>
/// Initializes static members of the <see cref="SurrogateKey"/> class.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static SurrogateKey(){
Instance=new VolumeRenderingRegistrar.SurrogateKey();
}
}

/// <summary>
/// Holds every factory as an instance method on one shared object, plus one static field per
/// delegate. The fields start null and are filled by the registrar's Register methods on the first
/// call that finds them null. No method in this class reads them.
/// </summary>
[System.Serializable]
private sealed class RegistrationFactories{
/// <summary>
/// Created by the static constructor. Every factory delegate in the registrar is bound to this one
/// instance.
/// </summary>
public static readonly VolumeRenderingRegistrar.RegistrationFactories Instance;

/// <summary>
/// Like each static delegate field below it, this one stays null until its Register method first
/// runs. After that, later runs hand the stored delegate to the resolver again.
/// </summary>
public static System.Func<TelteRel.Core.DirectX.DirectXCore, TelteRel.Volumes.Shaders.VolumeShaderAdapter> ShaderAdapterFactory;

public static TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Volumes.Geometry.VolumeGeometry> VolumeGeometrySurrogateFactory;

public static TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Interface.Data.TransferFunction1D> TransferFunctionSurrogateFactory;

public static TelteRel.Core.CommonInfrastructure.CreateSurrogate<TelteRel.Volumes.DataReaders.IntensityImage3DReader> IntensityReaderSurrogateFactory;

public static TelteRel.Core.CommonInfrastructure.CreateSurrogate<VolumeRenderingRegistrar.SurrogateKey> SurrogateKeySurrogateFactory;

public static TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeSection> VolumeSectionPresenterFactory;

public static TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting> IsoRayCastingPresenterFactory;

public static TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeRayCasting> RayCastingPresenterFactory;

public static TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeShadedRayCasting> ShadedRayCastingPresenterFactory;

public static TelteRel.Core.CommonInfrastructure.CreatePresenter<TelteRel.Volumes.PresentationData.VolumeIPRayCasting> IPRayCastingPresenterFactory;

public static TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeRenderData> RenderDataEditorFactory;

public static TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting> RayCastingEditorFactory;

public static TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting> IPRayCastingEditorFactory;

public static TelteRel.Core.Editors.RenderDataEditorCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting> IsoRayCastingEditorFactory;

public static TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting> IsoRayCastingPreviewTrackerFactory;

public static TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeSection> VolumeSectionPreviewTrackerFactory;

public static TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeRayCasting> RayCastingPreviewTrackerFactory;

public static TelteRel.Core.CommonInfrastructure.PreviewTrackerCreator<TelteRel.Volumes.PresentationData.VolumeIPRayCasting> IPRayCastingPreviewTrackerFactory;

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static RegistrationFactories(){
Instance=new VolumeRenderingRegistrar.RegistrationFactories();
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public RegistrationFactories(){
}
/// <summary>
/// Builds a new adapter on each call, with no caching here, so every core passed in gets its own
/// adapter.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Volumes.Shaders.VolumeShaderAdapter CreateShaderAdapter(TelteRel.Core.DirectX.DirectXCore core){
var adapter= new  TelteRel.Volumes.Shaders.VolumeShaderAdapter(core);
return adapter;
}
/// <summary>
/// Wraps the geometry and the creation argument in a new surrogate. The result is returned typed
/// only as IDisposable, which is the type the CreateSurrogate delegate requires.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  System.IDisposable CreateVolumeGeometrySurrogate(TelteRel.Volumes.Geometry.VolumeGeometry geometry,TelteRel.Core.CommonInfrastructure.SurrogateCreationArg arg){
var surrogate= new  TelteRel.Volumes.Rendering.Surrogates.VolumeGeometrySurrogate(geometry,arg);
return surrogate;
}
/// <summary>
/// Has the same shape as the geometry factory, applied to a one-dimensional transfer function. The
/// surrogate class comes from the TransferFunction1DSurrogates namespace.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  System.IDisposable CreateTransferFunctionSurrogate(TelteRel.Interface.Data.TransferFunction1D transferFunction,TelteRel.Core.CommonInfrastructure.SurrogateCreationArg arg){
var surrogate= new  TransferFunction1DSurrogates.TransferFunction1DSurrogate(transferFunction,arg);
return surrogate;
}
/// <summary>
/// Has the same shape again, building an intensity reader surrogate from the reader and the
/// creation argument.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  System.IDisposable CreateIntensityReaderSurrogate(TelteRel.Volumes.DataReaders.IntensityImage3DReader reader,TelteRel.Core.CommonInfrastructure.SurrogateCreationArg arg){
var surrogate= new  TelteRel.Volumes.Rendering.Surrogates.IntensityImage3DReaderSurrogate(reader,arg);
return surrogate;
}
/// <summary>
/// The key parameter is never read. The container needs the device reached through
/// arg.ChartCore.RenderCore, so the creation argument must carry a chart core whose render core is
/// set before this runs.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  System.IDisposable CreateRayCastingTextureContainer(VolumeRenderingRegistrar.SurrogateKey key,TelteRel.Core.CommonInfrastructure.SurrogateCreationArg arg){
var container= new  TelteRel.Volumes.Rendering.Misc.VolumeRayCastingTextureContainer(arg.ChartCore.RenderCore.Device);
return container;
}
/// <summary>
/// The object built is a tracker class returned as IPresenter, so VolumeSectionTracker must
/// implement that interface for this to compile.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.BaseTypes.BaseDataTypes.IPresenter CreateVolumeSectionPresenter(TelteRel.Volumes.PresentationData.VolumeSection data,TelteRel.Core.DataManagement.PresenterCreationArg arg,TelteRel.Core.DataManagement.ParentInfo parentInfo){
var presenter= new  SectionPresenters.VolumeSectionTracker(data,arg,parentInfo);
return presenter;
}
/// <summary>
/// Builds an IsoRayCastingTracker from the data, argument and parent info, one new instance per
/// call.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.BaseTypes.BaseDataTypes.IPresenter CreateIsoRayCastingPresenter(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting data,TelteRel.Core.DataManagement.PresenterCreationArg arg,TelteRel.Core.DataManagement.ParentInfo parentInfo){
var presenter= new  IsoRayCastingTrackers.IsoRayCastingTracker(data,arg,parentInfo);
return presenter;
}
/// <summary>
/// Uses the tracker from the RayCastingPresenters2 namespace. Changing the type here changes the
/// presenter that every VolumeRayCasting receives through the resolver.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.BaseTypes.BaseDataTypes.IPresenter CreateRayCastingPresenter(TelteRel.Volumes.PresentationData.VolumeRayCasting data,TelteRel.Core.DataManagement.PresenterCreationArg arg,TelteRel.Core.DataManagement.ParentInfo parentInfo){
var presenter= new  RayCastingPresenters2.VolumeRayCastingTracker(data,arg,parentInfo);
return presenter;
}
/// <summary>
/// Builds a ShadedRayCastingPresenter with the same three arguments as the other presenter
/// factories.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.BaseTypes.BaseDataTypes.IPresenter CreateShadedRayCastingPresenter(TelteRel.Volumes.PresentationData.VolumeShadedRayCasting data,TelteRel.Core.DataManagement.PresenterCreationArg arg,TelteRel.Core.DataManagement.ParentInfo parentInfo){
var presenter= new  ShadedRayCastingPresenters.ShadedRayCastingPresenter(data,arg,parentInfo);
return presenter;
}
/// <summary>
/// Builds the IP ray casting presenter tracker, following the same pattern as the other presenter
/// factories.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.BaseTypes.BaseDataTypes.IPresenter CreateIPRayCastingPresenter(TelteRel.Volumes.PresentationData.VolumeIPRayCasting data,TelteRel.Core.DataManagement.PresenterCreationArg arg,TelteRel.Core.DataManagement.ParentInfo parentInfo){
var presenter= new  IPRayCastingPresenters.VolumeIPRayCastingPresenterTracker(data,arg,parentInfo);
return presenter;
}
/// <summary>
/// Builds one page with a single enum editor for InterpolationType. The getter is found by name
/// through reflection, so renaming the property still compiles, but GetMethod then returns null and
/// Expression.Property throws when the editor is built.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Editors.PropertiesItems.BuildedItem BuildRenderDataEditor(TelteRel.Volumes.PresentationData.VolumeRenderData data,object context){
var page= new  TelteRel.Core.Editors.Pages.PropertiesPage<TelteRel.Volumes.PresentationData.VolumeRenderData>(data,true);
// The lambda parameter's name comes from string key 2278. Every editor builder in this class uses
// that key for its parameters.
var item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeRenderData),StringTable.ResourceStrings.GetString(2278));
// Convert wraps the concrete enum value as System.Enum, because the lambda's declared return type
// is System.Enum rather than the property's own enum type.
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeRenderData,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeRenderData).GetMethod("get_InterpolationType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2284));
return page;
}
/// <summary>
/// Stacks two pages vertically in the order they are added: settings first, then the transfer
/// function. Both pages wrap the same data object, so edits made on either page act on one
/// instance.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Editors.PropertiesItems.BuildedItem BuildRayCastingEditor(TelteRel.Volumes.PresentationData.VolumeRayCasting data,object context){
var stack= new  TelteRel.Core.Editors.Pages.StackPage(TelteRel.Core.Editors.Pages.Orientation.Vertical);
var settingsPage= new  TelteRel.Core.Editors.Pages.PropertiesPage<TelteRel.Volumes.PresentationData.VolumeRayCasting>(data,true);
var item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeRayCasting),StringTable.ResourceStrings.GetString(2278));
// Passes 0 and 1 as the numeric bounds for ValueScale. For example, 0.25 lies inside that range
// and 1.5 lies outside it.
settingsPage.AddNumericProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeRayCasting,System.Single>>(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeRayCasting).GetMethod("get_ValueScale")),item),0f,1f,StringTable.ResourceStrings.GetString(2324));
// Each lambda gets a freshly built parameter, so no two expression trees share a parameter object.
item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeRayCasting),StringTable.ResourceStrings.GetString(2278));
// The getter comes from VolumeRenderData, not VolumeRayCasting. Expression.Property accepts it
// only because the parameter's type is assignable to VolumeRenderData, so if the ray casting types
// stopped deriving from it this call would throw.
settingsPage.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeRayCasting,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeRenderData).GetMethod("get_InterpolationType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2284));
stack.AddPage(settingsPage);
var transferFunctionPage= new  TelteRel.Core.Editors.Pages.PropertiesPage<TelteRel.Volumes.PresentationData.VolumeRayCasting>(data,true);
// Adds the transfer function editor, passing the same data object again as its explicit argument.
transferFunctionPage.AddTransferFunctionProperty<TelteRel.Volumes.PresentationData.VolumeRayCasting>(data);
stack.AddPage(transferFunctionPage);
return stack;
}
/// <summary>
/// Adds two enum editors in order: the projection type declared on VolumeIPRayCasting, then the
/// interpolation type taken from VolumeRenderData. The interpolation editor uses the same label
/// key, 2284, as the other builders.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Editors.PropertiesItems.BuildedItem BuildIPRayCastingEditor(TelteRel.Volumes.PresentationData.VolumeIPRayCasting data,object context){
var page= new  TelteRel.Core.Editors.Pages.PropertiesPage<TelteRel.Volumes.PresentationData.VolumeIPRayCasting>(data,true);
var item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIPRayCasting),StringTable.ResourceStrings.GetString(2278));
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIPRayCasting,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeIPRayCasting).GetMethod("get_ProjectionType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2350));
item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIPRayCasting),StringTable.ResourceStrings.GetString(2278));
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIPRayCasting,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeRenderData).GetMethod("get_InterpolationType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2284));
return page;
}
/// <summary>
/// Adds four properties in order: color, iso value, intersection type and interpolation type. The
/// color label uses string key 0, the same key that is the only entry in
/// SingleColorTrackedProperties.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Editors.PropertiesItems.BuildedItem BuildIsoRayCastingEditor(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting data,object context){
var page= new  TelteRel.Core.Editors.Pages.PropertiesPage<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting>(data,true);
var item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting),StringTable.ResourceStrings.GetString(2278));
// Color is added without a Convert node, because the lambda returns Color4 directly rather than
// System.Enum.
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting,TelteRel.Interface.Data.Color4>>(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting).GetMethod("get_Color")),item),StringTable.ResourceStrings.GetString(0));
item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting),StringTable.ResourceStrings.GetString(2278));
// The bounds float.MinValue and float.MaxValue cover every finite float, so the iso value has no
// effective limit; for example, both -1e30 and 1e30 fall inside.
page.AddNumericProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting,System.Single>>(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting).GetMethod("get_IsoValue")),item),float.MinValue,float.MaxValue,StringTable.ResourceStrings.GetString(2384));
item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting),StringTable.ResourceStrings.GetString(2278));
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting).GetMethod("get_IntersectionType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2406));
item=System.Linq.Expressions.Expression.Parameter(typeof(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting),StringTable.ResourceStrings.GetString(2278));
page.AddProperty(System.Linq.Expressions.Expression.Lambda<System.Func<TelteRel.Volumes.PresentationData.VolumeIsoRayCasting,System.Enum>>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(item,typeof(TelteRel.Volumes.PresentationData.VolumeRenderData).GetMethod("get_InterpolationType")),typeof(System.Enum)),item),StringTable.ResourceStrings.GetString(2284));
return page;
}
/// <summary>
/// Pairs the single-color property set with the shared single-color drawer. This is the only
/// preview tracker in this class typed on ISingleColorOwner.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Legend.Previews.Trackers.BasePreviewTracker CreateIsoRayCastingPreviewTracker(TelteRel.Volumes.PresentationData.VolumeIsoRayCasting data,TelteRel.Core.IColorMapOwner colorMapOwner){
var tracker= new  TelteRel.Core.Legend.Previews.Trackers.SimplePreviewTracker<TelteRel.Interface.ISingleColorOwner>(VolumeRenderingRegistrar.SingleColorTrackedProperties,data,colorMapOwner,VolumeRenderingRegistrar.SingleColorDrawer);
return tracker;
}
/// <summary>
/// This tracker and the two below it receive the same static set and drawer instances, so changing
/// either object affects every tracker built from them.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Legend.Previews.Trackers.BasePreviewTracker CreateVolumeSectionPreviewTracker(TelteRel.Volumes.PresentationData.VolumeSection data,TelteRel.Core.IColorMapOwner colorMapOwner){
var tracker= new  TelteRel.Core.Legend.Previews.Trackers.SimplePreviewTracker<System.ComponentModel.INotifyPropertyChanged>(VolumeRenderingRegistrar.ColorLegendTrackedProperties,data,colorMapOwner,VolumeRenderingRegistrar.ColorLegendDrawer);
return tracker;
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Legend.Previews.Trackers.BasePreviewTracker CreateRayCastingPreviewTracker(TelteRel.Volumes.PresentationData.VolumeRayCasting data,TelteRel.Core.IColorMapOwner colorMapOwner){
var tracker= new  TelteRel.Core.Legend.Previews.Trackers.SimplePreviewTracker<System.ComponentModel.INotifyPropertyChanged>(VolumeRenderingRegistrar.ColorLegendTrackedProperties,data,colorMapOwner,VolumeRenderingRegistrar.ColorLegendDrawer);
return tracker;
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  TelteRel.Core.Legend.Previews.Trackers.BasePreviewTracker CreateIPRayCastingPreviewTracker(TelteRel.Volumes.PresentationData.VolumeIPRayCasting data,TelteRel.Core.IColorMapOwner colorMapOwner){
var tracker= new  TelteRel.Core.Legend.Previews.Trackers.SimplePreviewTracker<System.ComponentModel.INotifyPropertyChanged>(VolumeRenderingRegistrar.ColorLegendTrackedProperties,data,colorMapOwner,VolumeRenderingRegistrar.ColorLegendDrawer);
return tracker;
}
/// <summary>
/// Returns the surface image from ImageResources. This class does not call it directly; it is
/// reached only through the delegate given to SingleColorDrawer.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
internal  System.Drawing.Bitmap CreatePreviewBitmap(){
var bitmap= Resources.ImageResources.surface;
return bitmap;
}
}
}}
