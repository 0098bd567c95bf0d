/*
 * Returns whatever bitmap the supplied factory creates on each call, ignoring both the primitive
 * and the chart.
 */
using System;
using System.Drawing;
using TelteRel.Core.Legend.Previews.Drawers;

#nullable enable
namespace TelteRel.Core.Legend.Previews.Drawers;

public class PicturePreviewDrawer<T>(Func<Bitmap?> previewCreator) : PreviewDrawer<T>
{
  private readonly Func<Bitmap?> createPreview = previewCreator;

  public override Bitmap DrawPreview(T primitive, IColorMapOwner chart) => this.createPreview.Invoke();
}
