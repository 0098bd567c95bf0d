namespace TelteRel.Interface.Data
{
    public struct Margins4F
    {
        public float Left;

        public float Top;

        public float Right;

        public float Bottom;

        public Margins4F(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
