/*
 * Bundles integer size and X/Y position with a line geometry string in one mutable value type.
 */
namespace Cyravex.Business.ProductDefinition.Model.Sirius
{
    public struct GeometryData
    {
        /// <summary>
        /// Calling this() first zero-fills the struct so its auto-properties can be assigned.
        /// </summary>
        public GeometryData(int height, int width, int x, int y, string lineGeometry) : this()
        {
            Height = height;
            Width = width;
            X = x;
            Y = y;
            LineGeometry = lineGeometry;
        }

        public int Height { get; set; }
        public string LineGeometry { get; set; }
        public int Width { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
