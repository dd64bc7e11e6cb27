// Plain stand-in for the MediaPortal host's GUI library (MediaPortal.GUI.Library): the plugin
// interfaces, windows and controls, and the managers whose events the plugin hooks. It draws
// nothing; a host program builds windows from these classes and raises the events.
using System.Collections.Generic;
using System.Linq;

namespace MediaPortal.GUI.Library
{
    public interface IPlugin
    {
        void Start();
        void Stop();
    }

    public interface ISetupForm
    {
        string PluginName();
        string Description();
        string Author();
        void ShowPlugin();
        bool CanEnable();
        int GetWindowId();
        bool DefaultEnabled();
        bool HasSetup();
        bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage);
    }

    public class Action
    {
        public enum ActionType { ACTION_INVALID = 0, ACTION_SELECT_ITEM = 7 }

        public Action(ActionType action, float amount1, float amount2)
        {
            // This stub drops both amounts, whereas MediaPortal's Action keeps them as fAmount1
            // and fAmount2.
            wID = action;
        }

        public ActionType wID { get; set; }
    }

    /// <summary>
    /// Holds the skin properties; every SetProperty raises OnPropertyChanged.
    /// </summary>
    public static class GUIPropertyManager
    {
        public delegate void OnPropertyChangedHandler(string tag, string tagValue);

        public static event OnPropertyChangedHandler OnPropertyChanged;

        private static readonly Dictionary<string, string> Properties = new Dictionary<string, string>();

        public static string GetProperty(string tag)
        {
            string value;
            lock (Properties)
                return Properties.TryGetValue(tag, out value) ? value : string.Empty;
        }

        public static void SetProperty(string tag, string tagValue)
        {
            lock (Properties)
                Properties[tag] = tagValue;
            OnPropertyChanged?.Invoke(tag, tagValue);
        }
    }

    /// <summary>
    /// Knows the windows the host added, the active one, and the dialog routed over it.
    /// </summary>
    public static class GUIWindowManager
    {
        public delegate void WindowActivationHandler(int windowId);
        public delegate void OnCallBackHandler();

        public static event WindowActivationHandler OnActivateWindow;
        public static event OnCallBackHandler Callbacks;

        private static readonly Dictionary<int, GUIWindow> Windows = new Dictionary<int, GUIWindow>();

        public static int ActiveWindow { get; private set; }
        public static int RoutedWindow { get; private set; } = -1;
        public static bool IsRouted { get { return RoutedWindow != -1; } }
        public static int ActiveWindowEx { get { return IsRouted ? RoutedWindow : ActiveWindow; } }

        public static void Add(GUIWindow window)
        {
            lock (Windows)
                Windows[window.GetID] = window;
        }

        public static GUIWindow GetWindow(int windowId)
        {
            GUIWindow window;
            lock (Windows)
                return Windows.TryGetValue(windowId, out window) ? window : null;
        }

        public static void ActivateWindow(int windowId)
        {
            ActivateWindow(windowId, false);
        }

        /// <summary>
        /// A window the host has not added is not activated.
        /// </summary>
        public static void ActivateWindow(int windowId, bool replaceWindow)
        {
            if (GetWindow(windowId) == null)
                return;
            // This stub ignores replaceWindow and keeps no window history, whereas in MediaPortal
            // replaceWindow decides whether the window being left is kept for going back.
            ActiveWindow = windowId;
            OnActivateWindow?.Invoke(windowId);
        }

        public static void RouteToWindow(int dialogId) { RoutedWindow = dialogId; }

        public static void UnRoute() { RoutedWindow = -1; }

        /// <summary>
        /// One turn of the host's render loop, which runs the callbacks.
        /// </summary>
        public static void Process()
        {
            Callbacks?.Invoke();
        }
    }

    public static class GUIGraphicsContext
    {
        public delegate void OnActionHandler(Action action);

        public static event OnActionHandler OnNewAction;

        public static bool IsFullScreenVideo { get; set; }

        public static void OnAction(Action action)
        {
            OnNewAction?.Invoke(action);
        }
    }

    /// <summary>
    /// Answers from the plugin files the host enabled and the plugin names it loaded.
    /// </summary>
    public static class PluginManager
    {
        public static readonly List<string> EnabledPlugins = new List<string>();
        public static readonly List<string> LoadedPluginNames = new List<string>();

        public static bool IsPlugInEnabled(string fileName) { return EnabledPlugins.Contains(fileName); }

        public static bool IsPluginNameLoaded(string name) { return LoadedPluginNames.Contains(name); }
    }

    public class GUIWindow
    {
        public List<GUIControl> controlList = new List<GUIControl>();

        public GUIWindow(int windowId, params GUIControl[] controls)
        {
            GetID = windowId;
            controlList.AddRange(controls);
        }

        public int GetID { get; private set; }

        public List<GUIControl> Children { get { return controlList; } }

        /// <summary>
        /// Every control of the window, those inside groups included.
        /// </summary>
        public IEnumerable<GUIControl> AllControls()
        {
            return Flatten(controlList);
        }

        private static IEnumerable<GUIControl> Flatten(IEnumerable<GUIControl> controls)
        {
            foreach (GUIControl control in controls)
            {
                yield return control;
                var group = control as GUIGroup;
                if (group != null)
                    foreach (GUIControl child in Flatten(group.Children))
                        yield return child;
            }
        }

        public GUIControl GetControl(int controlId)
        {
            return AllControls().FirstOrDefault(c => c.GetID == controlId);
        }

        public int GetFocusControlId()
        {
            GUIControl focused = AllControls().FirstOrDefault(c => c.Focus);
            return focused == null ? -1 : focused.GetID;
        }
    }

    public class GUIControl
    {
        public int GetID { get; set; }
        public virtual string Type { get { return "control"; } }
        public GUIControl ParentControl { get; set; }
        public bool Focus { get; set; }
        public bool Selected { get; set; }
        public bool Visible { get; set; } = true;
        public bool IsVisible { get { return Visible; } }
        public bool IsEnabled { get; set; } = true;
    }

    public class GUIGroup : GUIControl
    {
        public GUIGroup(params GUIControl[] children)
        {
            Children = new List<GUIControl>(children);
            foreach (GUIControl child in children)
                child.ParentControl = this;
        }

        public override string Type { get { return "group"; } }

        public List<GUIControl> Children { get; private set; }
    }

    public class GUIActionGroup : GUIGroup
    {
        public override string Type { get { return "actiongroup"; } }
    }

    public class GUIButtonControl : GUIControl
    {
        public override string Type { get { return "button"; } }
        public string Label { get; set; }
    }

    public class GUISortButtonControl : GUIButtonControl
    {
        public override string Type { get { return "sortbutton"; } }
    }

    public class GUIToggleButtonControl : GUIButtonControl
    {
        public override string Type { get { return "togglebutton"; } }
    }

    public class GUICheckButton : GUIButtonControl
    {
        public override string Type { get { return "checkbutton"; } }
    }

    public class GUISelectButtonControl : GUIButtonControl
    {
        public override string Type { get { return "selectbutton"; } }
    }

    public class GUIUpDownButton : GUIButtonControl
    {
        public override string Type { get { return "updownbutton"; } }
    }

    public class GUILabelControl : GUIControl
    {
        public override string Type { get { return "label"; } }
        public string Label { get; set; }
    }

    public class GUIFadeLabel : GUIControl
    {
        public override string Type { get { return "fadelabel"; } }
        public string Label { get; set; }
    }

    public class GUIListItem
    {
        public string Label { get; set; }
        public string Label2 { get; set; }
        public bool IsFolder { get; set; }
    }

    public class GUIListControl : GUIControl
    {
        public override string Type { get { return "listcontrol"; } }
        public List<GUIListItem> ListItems { get; } = new List<GUIListItem>();
        public int SelectedListItemIndex { get; set; }
        public int Count { get { return ListItems.Count; } }
    }

    /// <summary>
    /// A list shown in one of several layouts; here every layout shows the same items.
    /// </summary>
    public class GUIFacadeControl : GUIControl
    {
        public enum Layout { List, SmallIcons, LargeIcons, Filmstrip, AlbumView, Playlist, CoverFlow }

        private readonly GUIListControl items = new GUIListControl();

        public override string Type { get { return "facadeview"; } }
        public Layout CurrentLayout { get; set; }
        public GUIListControl ListLayout { get { return items; } }
        public GUIListControl ThumbnailLayout { get { return items; } }
        public GUIListControl FilmstripLayout { get { return items; } }
        public GUIListControl AlbumListLayout { get { return items; } }
        public GUIListControl PlayListLayout { get { return items; } }
        public int SelectedListItemIndex { get { return items.SelectedListItemIndex; } set { items.SelectedListItemIndex = value; } }
        public int Count { get { return items.Count; } }

        public void Add(GUIListItem item) { items.ListItems.Add(item); }
    }

    public class MenuButtonInfo
    {
        public string Text { get; set; }
        public int PluginID { get; set; }
    }

    public class GUIMenuControl : GUIControl
    {
        public override string Type { get { return "menucontrol"; } }
        public List<MenuButtonInfo> ButtonInfos { get; } = new List<MenuButtonInfo>();
    }
}
