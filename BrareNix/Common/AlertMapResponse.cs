/*
 * Groups map data into lists of station markers, alert layers and alert details; Alert separately
 * holds a message, date and active status, all as strings.
 */
using System.Collections.Generic;

namespace BrareNix.Common
{
    public class AlertMapResponse
    {
        public List<GoogleMarker> Stations { get; set; }
        public List<GoogleDataLayers> Alerts { get; set; }

        public List<AlertInformation> AlertInfos { get; set; }

    }

    public class Alert
    {
        public string Message { get; set; }
        public string Date { get; set; }
        public string Active { get; set; }
    }
}
