namespace LibMath
{
	/// <summary>
	/// Axis-aligned rectangles given by their lowest corner (x, y) and size.
	/// </summary>
	public static class Rect
	{
		/// <summary>
		/// True when the two rectangles overlap; rectangles that only touch along an edge do not.
		/// </summary>
		public static bool RectCollideRect(float x1, float y1, float w1, float h1, float x2, float y2, float w2, float h2)
		{
			return x1 < x2 + w2 && x2 < x1 + w1 && y1 < y2 + h2 && y2 < y1 + h1;
		}
	}
}
