// Stand-in for Repetier-Host's plug-in API: only the members that the plug-in calls.
using System.Windows.Forms;

namespace RepetierHostExtender.interfaces
{
    public enum MenuFolder
    {
        RepetierTools
    }

    public interface IHost
    {
        ToolStripMenuItem GetMenuFolder(MenuFolder folder);
    }

    // The host starts each plug-in through this interface.
    public interface IHostPlugin
    {
        void Initialize(IHost host);
    }
}

namespace RepetierHostExtender.utils
{
    public static class Trans
    {
        public static interfaces.IHost host;

        // The host's translation files are not here: a key stands for its text.
        public static string T(string key)
        {
            return key;
        }
    }
}
