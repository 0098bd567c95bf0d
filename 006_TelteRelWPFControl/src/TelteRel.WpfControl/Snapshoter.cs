/*
 * Gives WPF callers snapshots by turning the texture data captured by the base class into a
 * BitmapSource at the requested dpi.
 */
using TelteRel.Core;
using TelteRel.Core.DataManagement;
using TelteRel.Core.DirectX.RenderTargetManagement;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using System.Windows.Media.Imaging;

namespace TelteRel.WpfControl
{
    public class Snapshoter : BaseSnapshoter
    {
        /// <summary>
        /// Internal, so only this assembly can bind an instance to a DataPresentationCore.
        /// </summary>
        internal Snapshoter(DataPresentationCore dataPresentationCore) :
            base(dataPresentationCore) { }

        public BitmapSource GetSnapshot(
            RenderTargetDescription description,
            Vector2F dpi,
            ContextView customView = null)
        {
            // A null customView is passed through unchanged to GetSnapshotData.
            return GetSnapshotData(description, customView).ToBitmapSource(dpi);
        }
    }
}
