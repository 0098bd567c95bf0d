namespace PolarGeometry2
{
    /// <summary> Угол и его синус и косинус. </summary>
    internal struct PolarPoint
    {
        /// <summary>
        /// Sin and Cos may include a phase shift that is absent from Angle.
        /// </summary>
        public PolarPoint(double angle, float sin, float cos)
        {
            Angle = angle;
            Sin = sin;
            Cos = cos;
        }

        public double Angle;
        public float Sin;
        public float Cos;
    }
}
