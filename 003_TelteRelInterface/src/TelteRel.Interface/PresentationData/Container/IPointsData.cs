namespace TelteRel.Interface.PresentationData.Container
{
    public interface IPointsData
    {
    }
}
