/*
 * Cursor shapes, each with an explicit value from 0 to 24, so reordering members keeps their
 * numbers unchanged.
 */
namespace TelteRel.Interface.Interaction
{
  public enum CursorType
  {
    Arrow = 0,
    No = 1,
    AppStarting = 2,
    Cross = 3,
    Help = 4,
    IBeam = 5,
    SizeAll = 6,
    SizeNESW = 7,
    SizeNS = 8,
    SizeNWSE = 9,
    SizeWE = 10,
    UpArrow = 11,
    Wait = 12,
    Hand = 13,
    ScrollNS = 14,
    ScrollWE = 15,
    ScrollAll = 16,
    ScrollN = 17,
    ScrollS = 18,
    ScrollW = 19,
    ScrollE = 20,
    ScrollNW = 21,
    ScrollNE = 22,
    ScrollSW = 23,
    ScrollSE = 24
  }
}
