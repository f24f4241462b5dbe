/*
 * Reads one extruder's settings from a Json.NET object into public fields.
 */
using Newtonsoft.Json.Linq;

namespace RepetierServerConnector
{
    public class RSPrinterConfigExtruder
    {
        public double offsetX;
        public double offsetY;
        public double filamentDiameter;
        public double maxTemp;
        public double maxSpeed;
        public double extrudeSpeed;
        public double retractSpeed;

        /// <summary>
        /// Every key must be present and convertible to double. If a key is missing or its value is
        /// null, the explicit cast throws and parsing stops at that field.
        /// </summary>
        public void ParseJSON(JObject obj)
        {
            offsetX = (double)obj["offsetX"];
            offsetY = (double)obj["offsetY"];
            filamentDiameter= (double)obj["filamentDiameter"];
            maxTemp = (double)obj["maxTemp"];
            maxSpeed = (double)obj["maxSpeed"];
            extrudeSpeed = (double)obj["extrudeSpeed"];
            retractSpeed = (double)obj["retractSpeed"];
        }
    }
}
