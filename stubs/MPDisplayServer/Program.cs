// Replacement for the plugin's communication service (a Windows service), with one display
// attached at this console: it prints what the plugin sends, and sends the display's commands
// typed on standard input to the plugin. It uses MPDisplayAPI's types and wire format.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using MPDisplayAPI;

namespace MPDisplayServer
{
    internal static class Program
    {
        private const string Usage = "commands: watch label|image|percent TAG, merge TAG TAG1,TAG2, connect, action ID, window ID, focus INDEX TEXT, select INDEX TEXT";
        private static readonly object SendLock = new object();
        private static readonly MPDisplayUser Display = new MPDisplayUser();
        private static NetworkStream plugin;

        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 44444;
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("MPDisplayServer listening on 127.0.0.1:" + port);
            Console.WriteLine(Usage);
            new Thread(() => Accept(listener)) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Command(line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException)
                {
                    Console.WriteLine(Usage);
                }
            }
        }

        private static void Accept(TcpListener listener)
        {
            while (true)
            {
                NetworkStream stream = listener.AcceptTcpClient().GetStream();
                lock (SendLock)
                    plugin = stream;
                new Thread(() => Print(stream)) { IsBackground = true }.Start();
            }
        }

        private static void Print(NetworkStream stream)
        {
            var formatter = new BinaryFormatter();
            try
            {
                while (true)
                    Console.WriteLine(Describe(formatter.Deserialize(stream)));
            }
            catch (Exception)
            {
                Console.WriteLine("plugin disconnected");
            }
        }

        private static string Describe(object message)
        {
            if (message is string)
                return "registered: " + message;
            var property = message as MPProperty;
            if (property != null)
                return "property " + property.Tag + (property.IsImage ? " image of " + (property.Image == null ? 0 : property.Image.Length) + " bytes" : " = " + property.TagValue);
            var list = message as MPGUIList;
            if (list != null)
                return "list " + list.ListType + ": " + string.Join(" | ", list.ListItems.Select(i => i.Label2 == null ? i.Label : i.Label + " (" + i.Label2 + ")"));
            var multi = (MPMultiMessage)message;
            switch (multi.MsgType)
            {
                case MultiMessageType.Window:
                    return multi.WindowMessage.WindowType == WindowType.Dialog ? "dialog " + multi.WindowMessage.Dialog.DialogId : "window " + multi.WindowMessage.Window.WindowId;
                case MultiMessageType.Player:
                    return "player " + multi.PlayerMessage.playType + ", fullscreen " + multi.PlayerMessage.IsFullscreen;
                case MultiMessageType.MediaPortalAction:
                    return "mediaportal action " + multi.ActionMessage;
                case MultiMessageType.Equalizer:
                    return "equalizer: " + multi.EQData.Count(level => level > 0) + " bars above zero";
                default:
                    return "display " + multi.MPDAction.ToString().ToLowerInvariant();
            }
        }

        private static void Command(string[] words)
        {
            switch (words[0])
            {
                case "watch":
                    Display.PropertyWatch.Add(new PropertyValue { PropertyType = (PropertyType)Enum.Parse(typeof(PropertyType), words[1], true), PropertyTag = words[2] });
                    break;
                case "merge":
                    Display.PropertyWatch.Add(new PropertyValue { PropertyType = PropertyType.MergeProperty, PropertyTag = words[1], MergeValues = words[2] });
                    break;
                case "connect":
                    Send(Display);
                    break;
                case "action":
                    Send(new MPMessage { MessageType = MPMessageType.Action, ActionId = int.Parse(words[1]) });
                    break;
                case "window":
                    Send(new MPMessage { MessageType = MPMessageType.Window, WindowId = int.Parse(words[1]) });
                    break;
                case "focus":
                case "select":
                    Send(new MPMessage { MessageType = words[0] == "focus" ? MPMessageType.ListFocus : MPMessageType.ListSelect, ListIndex = int.Parse(words[1]), ListText = words.Length > 2 ? words[2] : "" });
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }

        private static void Send(object message)
        {
            lock (SendLock)
            {
                if (plugin == null)
                {
                    Console.WriteLine("no plugin connected");
                    return;
                }
                try
                {
                    new BinaryFormatter().Serialize(plugin, message);
                }
                catch (IOException)
                {
                    Console.WriteLine("plugin disconnected");
                    plugin = null;
                }
            }
        }
    }
}
