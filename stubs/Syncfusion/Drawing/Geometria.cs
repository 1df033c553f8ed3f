// Stands in for Syncfusion.Drawing (Syncfusion document libraries): the sizes, points and rectangles the code passes around.
namespace Syncfusion.Drawing
{
    public struct Size
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public struct SizeF
    {
        public static readonly SizeF Empty = new(0, 0);
        public SizeF(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public struct PointF
    {
        public PointF(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public struct RectangleF
    {
        public static readonly RectangleF Empty = new(0, 0, 0, 0);
        public RectangleF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool IsEmpty => Width <= 0 || Height <= 0;
    }
}
