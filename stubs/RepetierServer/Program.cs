// Stand-in for Repetier-Server: a WebSocket server on loopback that answers the plug-in's requests
// from RepetierServer.json beside it and writes each request and each run command to its output.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace RepetierServer
{
    public class Socket : WebSocketBehavior
    {
        private static JObject data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RepetierServer.json")));

        protected override void OnMessage(MessageEventArgs e)
        {
            Console.WriteLine(e.Data);
            JObject request = JObject.Parse(e.Data);
            string action = (string)request["action"];
            JToken answer = data[action];
            // This command is only logged and answered with ok, whereas the real Repetier-Server
            // runs the configured command. Every other answer comes from the fixed JSON, ignoring
            // the printer field.
            if (action == "runExternalCommand")
            {
                int id = (int)request["data"]["id"];
                JToken command = data["listExternalCommands"].First(c => (int)c["id"] == id);
                Console.WriteLine("run external command " + id + " " + command["name"]);
                answer = new JObject { ["ok"] = true };
            }
            JObject message = new JObject { ["callback_id"] = request["callback_id"], ["data"] = answer };
            Send(message.ToString(Formatting.None));
        }
    }

    public class Program
    {
        public static WebSocketServer Start(int port)
        {
            WebSocketServer server = new WebSocketServer(IPAddress.Loopback, port);
            server.AddWebSocketService<Socket>("/socket");
            server.Start();
            return server;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 3344;
            Start(port);
            Console.WriteLine("Repetier-Server stand-in listening on ws://127.0.0.1:" + port + "/socket/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
