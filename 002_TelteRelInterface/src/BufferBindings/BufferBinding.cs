namespace BufferBindings
{
	public struct BufferBinding
	{
		public readonly int Width;

		public readonly int Height;

		public readonly float HorzVertFactor2;

		public BufferBinding(int width, int height, float horzVertFactor2)
		{
			Width = width;
			Height = height;
			HorzVertFactor2 = horzVertFactor2;
		}
	}
}
