namespace TelteRel.Interface.Data
{
    public struct PointAndSizeF
    {
        public float Left;

        public float Top;

        public float Width;

        public float Height;

        public PointAndSizeF(float left, float top, float width, float height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
    }
}
