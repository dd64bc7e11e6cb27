using System;
using System.Collections.Generic;

namespace MPDisplayAPI
{
    /// <summary>
    /// A command from a display: focus or select a list item, perform an action, open a window.
    /// </summary>
    [Serializable]
    public class MPMessage
    {
        public MPMessageType MessageType { get; set; }
        public string ListText { get; set; }
        public int ListIndex { get; set; }
        public int ActionId { get; set; }
        public int WindowId { get; set; }
    }

    public enum MPMessageType { ListFocus, ListSelect, Action, Window }

    /// <summary>
    /// Announces a display that has connected, with the properties it wants to watch.
    /// </summary>
    [Serializable]
    public class MPDisplayUser
    {
        public List<PropertyValue> PropertyWatch { get; set; } = new List<PropertyValue>();
    }

    /// <summary>
    /// One watched property; a merge property names its comma-joined tags in MergeValues.
    /// </summary>
    [Serializable]
    public class PropertyValue
    {
        public PropertyType PropertyType { get; set; }
        public string PropertyTag { get; set; }
        public string MergeValues { get; set; }
    }

    public enum PropertyType { Image, Label, Percent, MergeProperty }

    /// <summary>
    /// A message to the display; MsgType tells which of the other members it carries.
    /// </summary>
    [Serializable]
    public class MPMultiMessage
    {
        public MultiMessageType MsgType { get; set; }
        public MPDisplayAction MPDAction { get; set; }
        public MPWindowMessage WindowMessage { get; set; }
        public MPPlayerMessage PlayerMessage { get; set; }
        public int ActionMessage { get; set; }
        public int[] EQData { get; set; }
    }

    public enum MultiMessageType { MPAction, Window, Player, MediaPortalAction, Equalizer }

    public enum MPDisplayAction { Close }

    [Serializable]
    public class MPWindowMessage
    {
        public WindowType WindowType { get; set; }
        public MPWindow Window { get; set; }
        public MPDialog Dialog { get; set; }
    }

    public enum WindowType { Window, Dialog }

    [Serializable]
    public class MPWindow
    {
        public int WindowId { get; set; }
    }

    [Serializable]
    public class MPDialog
    {
        public int DialogId { get; set; }
    }

    [Serializable]
    public class MPPlayerMessage
    {
        public PlaybackType playType { get; set; }
        public bool IsFullscreen { get; set; }
    }

    public enum PlaybackType { None, CDA, DVD, Music, Radio, TV, TVRecording, Video }

    /// <summary>
    /// A property value, or with IsImage set, the bytes of the image file it names.
    /// </summary>
    [Serializable]
    public class MPProperty
    {
        public string Tag { get; set; }
        public string TagValue { get; set; }
        public bool IsImage { get; set; }
        public byte[] Image { get; set; }
    }

    [Serializable]
    public class MPGUIList
    {
        public GUIListType ListType { get; set; }
        public List<MPGUIListItem> ListItems { get; set; }
    }

    public enum GUIListType { FacadeList, MenuList, ButtonList, Clear }

    [Serializable]
    public class MPGUIListItem
    {
        public string Label { get; set; } = "";
        public string Label2 { get; set; }
    }
}
