/*
 * Raised by a ColorMap, with a flag telling whether its gradient changed.
 */
namespace TelteRel.Interface.Data
{
	public delegate void ColorMapChanged( ColorMap sender, bool gradientChanged );
}
