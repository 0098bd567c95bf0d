/*
 * Layout direction for editor pages; Vertical is first, so it is the default zero value.
 */
namespace TelteRel.Core.Editors.Pages;

public enum Orientation
{
	Vertical,
	Horizontal
}
