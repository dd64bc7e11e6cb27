// The one short example that does MediaPortal's part and no more: it builds a small scene in the
// MediaPortal stand-in, creates the plugin and calls Start(), turns each line typed on standard
// input into a host event, and calls Stop() at quit or at the end of input.
using System;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MPPlugin;
using Action = MediaPortal.GUI.Library.Action;

namespace MediaPortalHost
{
    internal static class Program
    {
        private const string Usage = "commands: window ID, focus CONTROLID, property TAG VALUE, dialog ID, close, play music|radio|video|tv FILE, change, stop, end, action ID, setup, quit";

        [STAThread]
        private static void Main()
        {
            // The windows must exist before use, because GUIWindowManager.ActivateWindow ignores
            // ids that were never added; only 0, 501, 1, 6, 2002 and 2003 can become active.
            BuildScene();
            PluginManager.EnabledPlugins.Add("TvPlugin.dll");
            PluginManager.LoadedPluginNames.Add("TV");
            // These handlers echo every window activation and action, whoever raised it, so
            // anything that reaches the host shows on the console.
            GUIWindowManager.OnActivateWindow += windowId => Console.WriteLine("host: window " + windowId + " is active");
            GUIGraphicsContext.OnNewAction += action => Console.WriteLine("host: action " + (int)action.wID);

            var plugin = new MPDPlugin();
            plugin.Start();
            Console.WriteLine(Usage);
            string line;
            // The loop ends at a line that reads "quit" after trimming, or at end of input, where
            // ReadLine gives null; both ways reach Stop.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    // The line is split into at most three words, so the last word keeps its
                    // spaces: "property #label Holiday video" gives "property", "#label" and
                    // "Holiday video". An empty line gives no words, so words[0] throws
                    // IndexOutOfRangeException.
                    Command(plugin, line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException)
                {
                    // A number that does not parse, a media type that Enum.Parse does not know, or
                    // a missing word ends up here and only reprints the usage; any other exception
                    // ends the program.
                    Console.WriteLine(Usage);
                }
                // This is one render turn per typed line, so handlers queued on
                // GUIWindowManager.Callbacks run only after a command, even one that was not
                // understood.
                GUIWindowManager.Process();
            }
            plugin.Stop();
        }

        /// <summary>
        /// Home window 0 with a menu; window 6 with a focused facade and a button group; windows
        /// 501 and 1 for the other menu buttons; a list dialog 2002 and a yes/no dialog 2003.
        /// </summary>
        private static void BuildScene()
        {
            // The menu and the facade both use id 50; GetControl and GetFocusControlId search a
            // single window, so the two ids do not clash.
            var menu = new GUIMenuControl { GetID = 50 };
            menu.ButtonInfos.Add(new MenuButtonInfo { Text = "Music", PluginID = 501 });
            menu.ButtonInfos.Add(new MenuButtonInfo { Text = "Videos", PluginID = 6 });
            menu.ButtonInfos.Add(new MenuButtonInfo { Text = "TV", PluginID = 1 });
            GUIWindowManager.Add(new GUIWindow(0, menu));
            GUIWindowManager.Add(new GUIWindow(501));
            GUIWindowManager.Add(new GUIWindow(1));

            var facade = new GUIFacadeControl { GetID = 50, Focus = true };
            facade.Add(new GUIListItem { Label = "Clips", IsFolder = true });
            facade.Add(new GUIListItem { Label = "Holiday.avi", Label2 = "1:32:00" });
            facade.Add(new GUIListItem { Label = "Party.avi", Label2 = "0:45:10" });
            facade.Add(new GUIListItem { Label = "Trailer.mkv", Label2 = "0:02:30" });
            // The group sets ParentControl on its buttons, but AllControls still reaches them, so
            // "focus 3" on window 6 focuses the disabled Sort button and unfocuses the facade.
            var buttons = new GUIGroup(new GUIButtonControl { GetID = 2, Label = "View" },
                new GUISortButtonControl { GetID = 3, Label = "Sort", IsEnabled = false },
                new GUIToggleButtonControl { GetID = 4, Label = "Shuffle" });
            GUIWindowManager.Add(new GUIWindow(6, facade, buttons));

            var list = new GUIListControl { GetID = 3, Focus = true };
            list.ListItems.Add(new GUIListItem { Label = "List" });
            list.ListItems.Add(new GUIListItem { Label = "Icons" });
            list.ListItems.Add(new GUIListItem { Label = "Filmstrip" });
            GUIWindowManager.Add(new GUIWindow(2002, new GUILabelControl { GetID = 4, Label = "Select view" }, list));
            GUIWindowManager.Add(new GUIWindow(2003, new GUIFadeLabel { GetID = 1, Label = "Delete this file?" },
                new GUIButtonControl { GetID = 10, Label = "Yes", Focus = true }, new GUIButtonControl { GetID = 11, Label = "No" }));
        }

        private static void Command(MPDPlugin plugin, string[] words)
        {
            switch (words[0])
            {
                case "window":
                    GUIWindowManager.ActivateWindow(int.Parse(words[1]));
                    break;
                case "focus":
                    int focusId = int.Parse(words[1]);
                    // Focus goes to the window that ActiveWindowEx names: the routed dialog if
                    // there is one, otherwise the active window (0 before any window command). A
                    // control is focused exactly when its id matches, so an unknown id leaves
                    // nothing focused and GetFocusControlId gives -1.
                    foreach (GUIControl control in GUIWindowManager.GetWindow(GUIWindowManager.ActiveWindowEx).AllControls())
                        control.Focus = control.GetID == focusId;
                    break;
                case "property":
                    GUIPropertyManager.SetProperty(words[1], words.Length > 2 ? words[2] : string.Empty);
                    break;
                case "dialog":
                    // Only the routed id changes here: unlike the window command, no event is
                    // raised and the id is not checked against the added windows.
                    GUIWindowManager.RouteToWindow(int.Parse(words[1]));
                    break;
                case "close":
                    GUIWindowManager.UnRoute();
                    break;
                case "play":
                    // The media type matches regardless of case ("Music" or "music"), and the file
                    // name is the rest of the line, so it may contain spaces.
                    g_Player.Play((g_Player.MediaType)Enum.Parse(typeof(g_Player.MediaType), words[1], true), words[2]);
                    break;
                case "change":
                    g_Player.Change();
                    break;
                case "stop":
                    g_Player.Stop();
                    break;
                case "end":
                    g_Player.End();
                    break;
                case "action":
                    // Any number is cast to an action type, named or not; "action 7" gives
                    // ACTION_SELECT_ITEM, with both amounts zero.
                    GUIGraphicsContext.OnAction(new Action((Action.ActionType)int.Parse(words[1]), 0, 0));
                    break;
                case "setup":
                    Console.WriteLine(plugin.PluginName() + " by " + plugin.Author());
                    Console.WriteLine(plugin.Description());
                    plugin.ShowPlugin();
                    // Application.Run blocks the command loop until the last opened form closes.
                    // If ShowPlugin left no form open, index -1 throws
                    // ArgumentOutOfRangeException, which is an ArgumentException, so the loop
                    // prints the usage line instead.
                    Application.Run(Application.OpenForms[Application.OpenForms.Count - 1]);
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
    }
}
