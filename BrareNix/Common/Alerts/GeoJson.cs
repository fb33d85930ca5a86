/*
 * Loads a polygon outline from a GeoJSON resource embedded in the assembly and tests points
 * against it. The small classes mirror the JSON shape for Json.NET; Properties is empty, so
 * feature properties are discarded. The constructor fills Polygon once, and IsPointInPolygon tests
 * a point against whatever array it receives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace BrareNix.Common.Alerts
{
    public class GeoJson
    {
        public string type { get; set; }
        public Feature[] features { get; set; }
    }

    public class Feature
    {
        public string type { get; set; }
        public Properties properties { get; set; }
        public Geometry geometry { get; set; }
    }

    public class Properties
    {
    }

    public class Geometry
    {
        public string type { get; set; }
        public float[][][] coordinates { get; set; }
    }

    public class UtahLakePerimeter
    {
        public UtahLakePerimeter()
        {
            var point = new List<PointF>();
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "UtahLakeMobile.Common.GeoJson.UtahLakePerimeter.json";

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            using (JsonReader jsonReader = new JsonTextReader(reader))
            {
                JsonSerializer serializer = new JsonSerializer();
                // Only the first feature's first ring, its outer boundary, is kept; an empty
                // features array makes First throw.
                var polygon = serializer.Deserialize<GeoJson>(jsonReader).features.First().geometry.coordinates.First();
                foreach (var coordinates in polygon)
                {
                    // GeoJSON positions are [longitude, latitude], so X holds latitude and Y holds
                    // longitude.
                    point.Add(new PointF { X = coordinates[1], Y = coordinates[0] });
                }
            }
            Polygon = point.ToArray();
        }
        public PointF[] Polygon { get; set; }
        /// <summary>
        /// Even-odd rule: each edge that crosses the point's Y to its left flips the result.
        /// Example: square (0,0),(2,0),(2,2),(0,2) with point (1,1) flips once, on edge x=0, giving
        /// true; an empty array gives false.
        /// </summary>
        public bool IsPointInPolygon(PointF[] polygon, PointF testPoint)
        {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y)
                {
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }
    }

}
