/*
 * Three ways to present a value surface: solid, as wireframe, or both.
 */
namespace TelteRel.ValueData.PresentationData
{
    public enum ValueSurfacePresentationType
    {
        Solid,
        Wireframe,
        SolidAndWireframe
    }
}
