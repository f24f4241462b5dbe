/*
 * Plug-in entry point. Initialize reads RepetierServerConnector.json from the plug-in assembly's
 * folder, then keeps its price list and the server connection in static fields that RSInfo and the
 * tests read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using RepetierHostExtender.interfaces;

namespace RepetierServerConnector
{
    public class ServerConnector : IHostPlugin
    {
        public static RSConnector RSConnector;
        public static List<FilamentPrice> prices;

        public void Initialize(IHost host)
        {
            // CodeBase is a URI, so it is converted to a local path before the folder is taken.
            string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServerConnector).Assembly.CodeBase).LocalPath), "RepetierServerConnector.json");
            JObject settings = JObject.Parse(File.ReadAllText(file));
            prices = settings["prices"].ToObject<List<FilamentPrice>>();
            RSConnector = new RSConnector((string)settings["url"], (string)settings["printer"]);
            RSConnector.Connect();
        }
    }
}
