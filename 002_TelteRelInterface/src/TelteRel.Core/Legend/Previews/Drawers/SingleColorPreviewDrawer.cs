/*
 * Tints a base bitmap with an owner's color for legend previews. The base comes from the supplied
 * getter on first use and is cached. A null result is not cached, so the getter runs again on the
 * next access.
 */
using System;
using System.Drawing;
using TelteRel.Core.DirectX.Utils;
using TelteRel.Core.Legend.Previews.Drawers;
using TelteRel.Interface;

#nullable enable
namespace TelteRel.Core.Legend.Previews.Drawers;

public class SingleColorPreviewDrawer(Func<Bitmap?> previewGetter) : PreviewDrawer<ISingleColorOwner>
{
  private Bitmap? preview;
  private readonly Func<Bitmap?> getPreview = previewGetter;

  protected Bitmap? Preview
  {
    get => this.preview ?? (this.preview = this.getPreview.Invoke());
  }

  public override Bitmap? DrawPreview(ISingleColorOwner data, IColorMapOwner chart)
  {
    if (data == null)
      throw new ArgumentNullException(nameof (data));
    return this.Preview.AsLightMap(data.Color.ToGdiColor());
  }
}
