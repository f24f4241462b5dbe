// The host's part, as Repetier-Host does it: a window with a "Repetier Tools" menu that starts the plug-in.
using System;
using System.Windows.Forms;
using RepetierHostExtender.interfaces;
using RepetierHostExtender.utils;
using RepetierServerConnector;

namespace Example
{
    /// <summary>
    /// A form that also implements IHost, so the plug-in can reach its menu both through Initialize
    /// and through Trans.host.
    /// </summary>
    public class HostWindow : Form, IHost
    {
        public ToolStripMenuItem tools = new ToolStripMenuItem("Repetier Tools");

        public HostWindow()
        {
            Text = "Repetier-Host";
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(tools);
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        /// <summary>
        /// The folder argument is ignored, so every folder value gives the same Repetier Tools
        /// item.
        /// </summary>
        public ToolStripMenuItem GetMenuFolder(MenuFolder folder)
        {
            return tools;
        }

        [STAThread]
        public static void Main()
        {
            // Creating the form first installs the Windows Forms synchronization context on this
            // thread, and RSConnector captures it during Initialize, so answers run on the UI
            // thread.
            HostWindow window = new HostWindow();
            // This is set before Initialize because the connector's answer handlers reach the menu
            // through Trans.host, not through the host passed in.
            Trans.host = window;
            IHostPlugin plugin = new ServerConnector();
            plugin.Initialize(window);
            Application.Run(window);
        }
    }
}
