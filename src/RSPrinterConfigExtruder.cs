using System.IO.Pipes;
using System.Security.Policy;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RepetierHostExtender;
using WebSocketSharp;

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
