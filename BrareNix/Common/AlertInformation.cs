/*
 * Data holder for one alert: region name, time as text, integer wind and gust speeds, and an
 * active flag.
 */
using System;

namespace BrareNix.Common
{
    public class AlertInformation
    {
        public string DateTime { get; set; }
        public string RegionName { get; set; }
        public int WindSpeed { get; set; }
        public int GustSpeed { get; set; }
        public bool Active { get; set; }
    }
}
