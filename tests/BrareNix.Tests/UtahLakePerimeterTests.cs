/*
 * Checks UtahLakePerimeter with one point expected inside the polygon and one expected outside it
 * on the shore.
 */
using System.Drawing;
using BrareNix.Common.Alerts;
using Xunit;

namespace BrareNix.Tests
{
    public class UtahLakePerimeterTests
    {
        [Fact]
        public void UtahLakePerimeterHoldsTheLakeNotTheShore()
        {
            var lake = new UtahLakePerimeter();

            Assert.True(lake.IsPointInPolygon(lake.Polygon, new PointF(40.20f, -111.83f)));
            Assert.False(lake.IsPointInPolygon(lake.Polygon, new PointF(40.234f, -111.659f)));
        }
    }
}
