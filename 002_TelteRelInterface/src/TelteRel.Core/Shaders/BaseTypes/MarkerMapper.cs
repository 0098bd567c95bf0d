/*
 * Turns each marker style into a single-channel Direct3D 11 texture view. Each view is built on
 * first request from raw byte image data and cached per style until Dispose releases them.
 * GetTextureForMarker checks the cached field for the style, CreateTexture gets the bytes and
 * width through GetMarkerImage, and CreateShaderResourceView uploads them. GetBitmap separately
 * maps each style to a System.Drawing bitmap resource.
 */
using System.Drawing;
using TelteRel.Core.Extensions;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Shaders.BaseTypes
{
	public class MarkerMapper : System.IDisposable
	{
		readonly SharpDX.Direct3D11.Device device;

		/// <summary>
		/// Each of these cached views stays null until its style is first requested.
		/// </summary>
		SharpDX.Direct3D11.ShaderResourceView rhombTexture;

		SharpDX.Direct3D11.ShaderResourceView circleTexture;

		SharpDX.Direct3D11.ShaderResourceView squareTexture;

		SharpDX.Direct3D11.ShaderResourceView triangleTexture;

		SharpDX.Direct3D11.ShaderResourceView crossTexture;


		public MarkerMapper(SharpDX.Direct3D11.Device device) => this.device = device;

		public SharpDX.Direct3D11.ShaderResourceView GetTextureForMarker (MarkerStyle markerStyle)
		{
			switch (markerStyle)
			{
				// The ?? assignment creates a view only on the first call for a style. Later calls
				// return the same object, which Dispose later releases, so callers should not
				// dispose it themselves.
				case MarkerStyle.Rhombus:	return rhombTexture ?? (rhombTexture = CreateTexture (device, markerStyle));
				case MarkerStyle.Circle:		return circleTexture ?? (circleTexture = CreateTexture (device, markerStyle));
				case MarkerStyle.Square:	return squareTexture ?? (squareTexture = CreateTexture (device, markerStyle));
				case MarkerStyle.Triangle:	return triangleTexture ?? (triangleTexture = CreateTexture (device, markerStyle));
				case MarkerStyle.Cross:	return crossTexture ?? (crossTexture = CreateTexture (device, markerStyle));

				// Any style outside the five handled ones throws.
				default: throw new System.ArgumentException(nameof(markerStyle));
			}
		}

		private static SharpDX.Direct3D11.ShaderResourceView CreateTexture (SharpDX.Direct3D11.Device device, MarkerStyle markerStyle)
		{
			var (bitmapBuffer, side) = GetMarkerImage (markerStyle);
			return CreateShaderResourceView (bitmapBuffer, side, device);
		}


		public static Bitmap GetBitmap(MarkerStyle markerStyle)
		{
			switch (markerStyle)
			{
				case MarkerStyle.Rhombus: return MarkerBitmaps.rombus;
				case MarkerStyle.Circle: return MarkerBitmaps.circle;
				case MarkerStyle.Square: return MarkerBitmaps.square;
				case MarkerStyle.Triangle: return MarkerBitmaps.triagle;
				case MarkerStyle.Cross: return MarkerBitmaps.cross;

				default: throw new System.ArgumentException(nameof(markerStyle));
			}
		}

		public void Dispose()
		{
			// The null-conditional calls skip styles that were never requested.
			rhombTexture?.Dispose ();
			circleTexture?.Dispose ();
			squareTexture?.Dispose ();
			triangleTexture?.Dispose ();
			crossTexture?.Dispose ();
		}

		/// <summary>
		/// Returns the style's pixel bytes together with the row width, which the texture uses as
		/// both width and row pitch.
		/// </summary>
		private static (byte[] image, int side) GetMarkerImage (MarkerStyle anp)
		{
			switch (anp)
			{
				case MarkerStyle.Square: return MarkerImageData.square;
				case MarkerStyle.Cross: return MarkerImageData.cross;
				case MarkerStyle.Rhombus: return MarkerImageData.rombus;
				case MarkerStyle.Circle: return MarkerImageData.circle;
				case MarkerStyle.Triangle: return MarkerImageData.triagle;

				default: throw new System.ArgumentException(nameof(anp));
			}
		}

		/// <summary>
		/// Height is derived as image.Length / side. For example, 256 bytes with side 16 gives 16
		/// rows of 16 one-byte R8_UNorm pixels.
		/// </summary>
		private static SharpDX.Direct3D11.ShaderResourceView CreateShaderResourceView (byte[] image, int side, SharpDX.Direct3D11.Device device)
		{
			unsafe
			{
				// fixed pins the array so the pointer in the DataBox stays valid while the texture
				// is created from it. An empty array throws at image[0]. The using statement
				// disposes the local Texture2D once the view exists, and the view keeps its own
				// reference to the resource.
				fixed (byte* data = &image[0])
				using (var texture = new SharpDX.Direct3D11.Texture2D (device, new SharpDX.Direct3D11.Texture2DDescription
				{
					ArraySize = 1,
					BindFlags = SharpDX.Direct3D11.BindFlags.ShaderResource,
					CpuAccessFlags = SharpDX.Direct3D11.CpuAccessFlags.None,
					Format = SharpDX.DXGI.Format.R8_UNorm,
					Width = side,
					Height = image.Length / side,
					MipLevels = 1,
					Usage = SharpDX.Direct3D11.ResourceUsage.Default,
					SampleDescription = new SharpDX.DXGI.SampleDescription (1, 0),
				}, new[]
				{
					new SharpDX.DataBox (System.IntPtr.Add (new System.IntPtr (data), 0), side, 0),
				}))
					return new SharpDX.Direct3D11.ShaderResourceView (device, texture);
			}
		}

	}
}
