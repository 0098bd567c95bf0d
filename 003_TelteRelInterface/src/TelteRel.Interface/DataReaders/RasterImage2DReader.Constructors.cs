namespace TelteRel.Interface.DataReaders
{
    public abstract partial class RasterImage2DReader
    {
        protected RasterImage2DReader(int width, int height, RasterImage2DFormat imageFormat, bool ignoreAlpha)
            : base(new Image2DDescription(width, height, formatMatch[imageFormat].format))
        {
            isTransparent = formatMatch[imageFormat].isTransparent && !ignoreAlpha;
        }
    }
}
