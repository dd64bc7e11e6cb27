/*
 * Drives one plugin session for a test. The constructor writes a settings file holding the
 * loopback service's port plus any extra Connection entries, builds fixed windows and dialogs, and
 * only then constructs and starts the plugin. Helpers let a test move focus, send display messages
 * and watch lists to the service, and turn received messages into plain string arrays for
 * assertions. Dispose undoes all of this in a fixed order, so the player, the static MediaPortal
 * events and the settings folder start empty for the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MPDisplayAPI;
using MPPlugin;

namespace MPDisplay.Tests
{
    /// <summary>
    /// Runs MPDPlugin as MediaPortal joins it: a small scene in the MediaPortal stand-in, a
    /// GUISettings.xml pointing at a loopback listener that acts as the service, new MPDPlugin()
    /// and Start(); Dispose calls Stop().
    /// </summary>
    internal sealed class PluginRun : IDisposable
    {
        /// <summary>
        /// Created as a field initializer so its Port is known when the constructor writes the
        /// settings file.
        /// </summary>
        public readonly LoopbackService Service = new LoopbackService();
        public readonly MPDPlugin Plugin;
        public GUIFacadeControl Facade;
        public GUIGroup Buttons;
        public GUIListControl DialogList;

        /// <summary>
        /// Arguments are name/value pairs, e.g. ("UseTrueEQ","True","EQUpdateSpeed(ms)","50") adds
        /// two Connection entries; an odd count throws at connectionSettings[i + 1].
        /// </summary>
        public PluginRun(params string[] connectionSettings)
        {
            DialogTests.PrepareFolder();
            // The list is flat triples, each starting with the Connection section; the Port entry
            // always comes first, ahead of the caller's pairs.
            var settings = new List<string> { "Connection", "Port", Service.Port.ToString() };
            for (int i = 0; i < connectionSettings.Length; i += 2)
                settings.AddRange(new[] { "Connection", connectionSettings[i], connectionSettings[i + 1] });
            DialogTests.WriteSettings(settings.ToArray());
            // The settings file and the scene exist before the plugin is built, since Start
            // connects to Service.Port and sends the active window 0 with its menu.
            BuildScene();
            Plugin = new MPDPlugin();
            Plugin.Start();
        }

        /// <summary>
        /// Home window 0 with a menu; window 6 with a focused facade, a button group and a label;
        /// dialog 2002 with a heading and a list; dialog 2003 with a label and two buttons.
        /// </summary>
        private void BuildScene()
        {
            // The menu entries map Videos to PluginID 6, the window built next, which is how a
            // ListSelect of "Videos" reaches window 6.
            var menu = new GUIMenuControl { GetID = 50 };
            menu.ButtonInfos.Add(new MenuButtonInfo { Text = "Music", PluginID = 501 });
            menu.ButtonInfos.Add(new MenuButtonInfo { Text = "Videos", PluginID = 6 });
            GUIWindowManager.Add(new GUIWindow(0, menu));
            // Shares GetID 50 with the menu but lives in another window; Label2 "1:00" and the
            // folder flag are checked by the window tests.
            Facade = new GUIFacadeControl { GetID = 50, Focus = true };
            Facade.Add(new GUIListItem { Label = "Clips", IsFolder = true });
            Facade.Add(new GUIListItem { Label = "a.avi", Label2 = "1:00" });
            Facade.Add(new GUIListItem { Label = "b.avi" });
            // Sort is disabled, so the ButtonList the plugin sends holds only View and Shuffle.
            Buttons = new GUIGroup(new GUIButtonControl { GetID = 2, Label = "View" },
                new GUISortButtonControl { GetID = 3, Label = "Sort", IsEnabled = false },
                new GUIToggleButtonControl { GetID = 4, Label = "Shuffle" });
            GUIWindowManager.Add(new GUIWindow(6, Facade, Buttons, new GUILabelControl { GetID = 7, Label = "Videos" }));
            // Index 1 makes the dialog report "#Dialog.SelectedListItem=Two".
            DialogList = new GUIListControl { GetID = 3, Focus = true, SelectedListItemIndex = 1 };
            DialogList.ListItems.Add(new GUIListItem { Label = "One" });
            DialogList.ListItems.Add(new GUIListItem { Label = "Two" });
            GUIWindowManager.Add(new GUIWindow(2002, new GUILabelControl { GetID = 4, Label = "Choose" }, DialogList));
            // The fade label's GetID 1 gives "#Dialog.Label1", and the focused Yes button becomes
            // the selected item.
            GUIWindowManager.Add(new GUIWindow(2003, new GUIFadeLabel { GetID = 1, Label = "Delete?" },
                new GUIButtonControl { GetID = 10, Label = "Yes", Focus = true }, new GUIButtonControl { GetID = 11, Label = "No" }));
            // Clears any dialog routed by an earlier test before home window 0 is activated.
            GUIWindowManager.UnRoute();
            GUIWindowManager.ActivateWindow(0);
            GUIGraphicsContext.IsFullScreenVideo = false;
        }

        /// <summary>
        /// Every control in the window has Focus set, true only where GetID matches, so an unknown
        /// id leaves nothing focused.
        /// </summary>
        public static void Focus(int windowId, int controlId)
        {
            foreach (GUIControl control in GUIWindowManager.GetWindow(windowId).AllControls())
                control.Focus = control.GetID == controlId;
        }

        /// <summary>
        /// One index fills ListIndex, ActionId and WindowId, so Display(Action, 9), Display(Window,
        /// 6) and Display(ListSelect, 1, "a.avi") all use the same argument.
        /// </summary>
        public void Display(MPMessageType type, int index = 0, string text = null)
        {
            Service.Send(new MPMessage { MessageType = type, ListIndex = index, ListText = text, ActionId = index, WindowId = index });
        }

        /// <summary>
        /// Draining after sending discards the plugin's reply to the new watch list, so a later
        /// Drain holds only changes made by the test.
        /// </summary>
        public void Watch(params PropertyValue[] properties)
        {
            Service.Send(new MPDisplayUser { PropertyWatch = properties.ToList() });
            Service.Drain();
        }

        public static PropertyValue Property(PropertyType type, string tag, string mergeValues = null)
        {
            return new PropertyValue { PropertyType = type, PropertyTag = tag, MergeValues = mergeValues };
        }

        public static string[] Properties(IEnumerable<object> messages)
        {
            // Non-property messages are skipped; order is kept, so tests compare exact sequences
            // such as "#title=Song".
            return messages.OfType<MPProperty>().Select(p => p.Tag + "=" + p.TagValue).ToArray();
        }

        public static string[] Labels(MPGUIList list)
        {
            return list.ListItems.Select(i => i.Label).ToArray();
        }

        public void Dispose()
        {
            // The dialog and player are cleared before Plugin.Stop, so no routing or playback
            // carries into the next test.
            GUIWindowManager.UnRoute();
            if (g_Player.Playing)
                g_Player.Stop();
            Plugin.Stop();
            // Handlers a test hooked itself are dropped, so the next test starts with none.
            foreach (Type type in new[] { typeof(GUIPropertyManager), typeof(GUIWindowManager), typeof(GUIGraphicsContext), typeof(g_Player) })
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    field.SetValue(null, null);
            // Disposed after Plugin.Stop so the close message and disconnect still reach a live
            // listener.
            Service.Dispose();
            DialogTests.RemoveFolder();
        }
    }
}
