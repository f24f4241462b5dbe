/*
 * Keeps one WebSocket to the server and matches each answer to the request that sent it.
 * SendRequest tags every request with a fresh callback_id and, when a callback is given, stores a
 * handler under that id. HandleMessage looks the id up, removes it and posts the handler to the
 * synchronization context captured at construction. Once the socket opens, three requests load the
 * external commands, the printer's extruders and the model list, and their handlers fill the
 * extruders list and the host's menu.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RepetierHostExtender.interfaces;
using RepetierHostExtender.utils;
using WebSocketSharp;

namespace RepetierServerConnector
{
    public class RSConnector
    {
        public List<RSPrinterConfigExtruder> extruders = new List<RSPrinterConfigExtruder>();
        private WebSocket socket;
        private string printer;
        /// <summary>
        /// Shared counter for callback ids. The first request gets id 1.
        /// </summary>
        private int lastCallbackId = 0;
        /// <summary>
        /// Handlers waiting for an answer, keyed by callback id. It is locked because SendRequest
        /// and the socket's message thread both change it.
        /// </summary>
        private Dictionary<int, Action<JToken>> answers = new Dictionary<int, Action<JToken>>();
        private SynchronizationContext context;

        public RSConnector(string url, string printer)
        {
            this.printer = printer;
            // Answers arrive on the socket's thread, so handlers are posted here. Without a
            // current context, the plain SynchronizationContext posts them to the thread pool.
            context = SynchronizationContext.Current ?? new SynchronizationContext();
            socket = new WebSocket(url);
            socket.OnOpen += HandleOpen;
            socket.OnMessage += HandleMessage;
        }

        public void Connect()
        {
            socket.ConnectAsync();
        }

        public void SendRequest(string action, JObject data, RServerCallback callback)
        {
            JObject request = new JObject();
            request["action"] = action;
            request["data"] = data;
            request["printer"] = printer;
            // Interlocked keeps ids unique even when requests are sent from several threads.
            int id = Interlocked.Increment(ref lastCallbackId);
            request["callback_id"] = id;
            if (callback != null)
            {
                lock (answers)
                {
                    // The wrapper keeps the request, so the callback gets the request along with
                    // the answer. This lets one callback serve several requests.
                    answers[id] = answer => callback(request, answer);
                }
            }
            socket.Send(request.ToString(Formatting.None));
        }

        private void HandleOpen(object sender, EventArgs e)
        {
            SendRequest("listExternalCommands", new JObject(), (request, data) => RSExternalCommand.Update((JArray)data));
            SendRequest("getPrinterConfig", new JObject(), HandlePrinterConfig);
            SendRequest("listModels", new JObject(), HandleModels);
        }

        private void HandlePrinterConfig(JObject request, JToken data)
        {
            // Each config answer adds its extruders to any already in the list rather than
            // replacing them.
            foreach (JObject entry in data["extruders"])
            {
                RSPrinterConfigExtruder extruder = new RSPrinterConfigExtruder();
                extruder.ParseJSON(entry);
                extruders.Add(extruder);
            }
        }

        private void HandleModels(JObject request, JToken models)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(Trans.T("L_MODEL_INFO"));
            foreach (JObject model in models)
            {
                // Each menu item captures its own model, so a click opens the info for that model.
                menu.DropDownItems.Add((string)model["name"]).Click += (sender, e) => RSInfo.ShowModel(model);
            }
            // Answer handlers run through the captured context, so on a UI thread this menu change
            // happens there.
            Trans.host.GetMenuFolder(MenuFolder.RepetierTools).DropDownItems.Add(menu);
        }

        private void HandleMessage(object sender, MessageEventArgs e)
        {
            JObject message = JObject.Parse(e.Data);
            JToken id = message["callback_id"];
            Action<JToken> answer;
            lock (answers)
            {
                // Messages with no callback_id, or with an id that no handler waits for, are
                // dropped. Removing the entry means a second answer with the same id is dropped
                // too.
                if (id == null || !answers.TryGetValue((int)id, out answer)) return;
                answers.Remove((int)id);
            }
            // The handler gets only the data part of the message.
            context.Post(state => answer(message["data"]), null);
        }
    }
}
