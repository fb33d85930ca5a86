/*
 * Shapes for map items: GoogleMarker is a positioned, labelled, rotatable point with colours as
 * strings; GoogleDataLayers is a styled layer carrying a Path string, a position and a title;
 * LatLng holds a double latitude and longitude used by both.
 */
namespace BrareNix.Common
{
    public class GoogleMarker
    {
        public LatLng Position { get; set; }
        public string Label { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Rotation { get; set; }

        public string StrokeColor { get; set; }
        public string FillColor { get; set; }
    }

    public class LatLng
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }


    public class GoogleDataLayers
    {
        public string FillColor { get; set; }
        public string Path { get; set; }
        public string StrokeColor { get; set; }
        public int StrokeOpacity { get; set; }
        public int StrokeWeight { get; set; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
