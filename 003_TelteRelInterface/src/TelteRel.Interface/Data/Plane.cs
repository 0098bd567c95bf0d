namespace TelteRel.Interface.Data
{
    public struct Plane
    {
        public Vector3F Origin;

        public Vector3F Normal;

        public Plane(Vector3F origin, Vector3F normal)
        {
            Origin = origin;
            Normal = normal;
        }
    }
}
