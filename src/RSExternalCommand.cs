/*
 * Builds entries in the host's RepetierTools menu folder from a JSON array of external commands,
 * and sends a runExternalCommand request with a command's id when its entry is clicked. Update
 * first calls Clear, which removes and disposes every entry held in the shared static list. If the
 * array is non-empty, Update then adds a separator followed by one item per array entry, in array
 * order.
 */
using RepetierHostExtender.utils;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace RepetierServerConnector
{
    public class RSExternalCommand
    {
        public string confirm;
        public string name;
        public int id;
        public ToolStripItem menu;
        /// <summary>
        /// Shared by all instances; holds every entry currently in the folder so that Clear can
        /// take it out again.
        /// </summary>
        private static List<RSExternalCommand> list = new List<RSExternalCommand>();

        /// <summary>
        /// A null obj produces a separator instead of a clickable command; either kind is added to
        /// the folder straight away.
        /// </summary>
        public RSExternalCommand(JObject obj)
        {
            ToolStripMenuItem folder = Trans.host.GetMenuFolder(RepetierHostExtender.interfaces.MenuFolder.RepetierTools);
            if (obj != null)
            {
                confirm = (string)obj["confirm"];
                name = (string)obj["name"];
                id = (int)obj["id"];
                menu = new ToolStripMenuItem(name);
                menu.Click += HandleClick;
                menu.Tag = this;
            }
            else
            {
                menu = new ToolStripSeparator();
            }
            menu.ForeColor = System.Drawing.Color.FromArgb(40, 42, 50);
            menu.BackColor = System.Drawing.Color.White;
            folder.DropDownItems.Add(menu);
        }
        public void HandleClick(object sender,EventArgs args)
        {
            // An empty confirm text sends at once; otherwise answering No sends nothing.
            if(confirm.Length!=0)
                if(MessageBox.Show(confirm,Trans.T("L_SECURITY_QUESTION"), MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.No) return;
            JObject j = new JObject();
            j["id"] = id;
            ServerConnector.RSConnector.SendRequest("runExternalCommand", j, null);
        }
        public static void Update(JArray jlist)
        {
            Clear();
            // An empty array leaves the folder without the separator too.
            if (jlist.Count == 0) return;
            list.Add(new RSExternalCommand(null));
            foreach (JObject entry in jlist)
            {
                list.Add(new RSExternalCommand(entry));
            }
        }
        public static void Clear()
        {
            foreach(RSExternalCommand ext in list)
            {
                if (ext.menu != null)
                {
                    ToolStripMenuItem folder = Trans.host.GetMenuFolder(RepetierHostExtender.interfaces.MenuFolder.RepetierTools);
                    folder.DropDownItems.Remove(ext.menu);
                    ext.menu.Dispose();
                    ext.menu = null;
                }
            }
            list.Clear();
        }
    }
}
