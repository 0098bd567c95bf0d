using TelteRel.Core.Shaders.BaseTypes;

namespace TelteRel.Volumes.Shaders
{
    internal class VolumeShaderContainer : BaseShaderContainer<VolumeShaderContainer>
    {
        internal const string VolumeVs = "VolumeVs";
        internal const string BackTexPs = "VolumeBackTexPs";
        internal const string RayCastingPs = "VolumeRayCastingPs";
        internal const string RayCastingPickingPs = "VolumeRayCastingPickingPs";
        internal const string ShadedRayCastingPs = "VolumeShadedRayCastingPs";
        internal const string MaxIPRayCastingPs = "VolumeMaxIPRayCastingPs";
        internal const string MinIPRayCastingPs = "VolumeMinIPRayCastingPs";
        internal const string AverageIPRayCastingPs = "VolumeAverageIPRayCastingPs";
        internal const string IsoRayCastingPs = "VolumeIsoRayCastingPs";
        internal const string IsoRayCastingOpaquePs = "VolumeIsoRayCastingOpaquePs";
        internal const string IsoRayCastingPickingPs = "VolumeIsoRayCastingPickingPs";
        internal const string IsoRayCastingOpaquePickingPs = "VolumeIsoRayCastingOpaquePickingPs";
        internal const string SectionPs = "VolumeSectionPs";
        internal const string OitSuffix = "Oit";
    }
}
