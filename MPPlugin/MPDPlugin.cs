/*
 * Bridges MediaPortal to an external display GUI through a communication service, forwarding
 * windows, properties, lists, dialogs, playback state and equalizer data, and carrying remote
 * list, action and window commands back. Start starts or restarts the Windows service, then loads
 * settings, connects the client and hooks MediaPortal events; Stop reverses this and stops the
 * service last. Two thread-pool timers do the polling: one every 500 ms tracks the focused facade
 * or button group, and the other samples BASS FFT data while music plays. Static list-tracking
 * fields and locked watch collections are shared between MediaPortal's event threads, the timers
 * and incoming client messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using MediaPortal.Configuration;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MPDisplayAPI;
using MPDisplayUtils;
using Action = MediaPortal.GUI.Library.Action;

namespace MPPlugin
{
    [MediaPortal.Configuration.PluginIcons("MPPlugin.Resources.Enabled.png", "MPPlugin.Resources.Disable.png")]
    public class MPDPlugin : IPlugin, ISetupForm 
    {
        /// <summary>
        /// One controller for the service is shared by StartServer and StopServer, and its Status
        /// is queried each time rather than cached.
        /// </summary>
        public static ServiceController MPDisplayService = new ServiceController("MPDisplayServer");
        /// <summary>
        /// Set by the constructor from ProgramData, so it stays empty until an instance exists;
        /// LoadSettings reads it.
        /// </summary>
        public static string ConfigXmlFile = "";
        public static string ProgramData = String.Empty;

        public MPDPlugin()
        {
            // Field initializers run before this body, so Log already holds an MPD2_Log when
            // StartLogging is called a few lines below.
            ProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MPDisplay++\";
            ConfigXmlFile = ProgramData + @"GUISettings.xml";
            Log.StartLogging(ProgramData + @"logs\", "MPDisplayPlugin", false);
        }

        #region Service Control

        /// <summary>
        /// Starts the service when it is Stopped; in every other state it stops the service first
        /// and then starts it, so a running service is always restarted. Each wait lasts at most 30
        /// seconds. When a wait times out, WaitForStatus throws, and the catch logs it instead of
        /// letting MediaPortal's Start fail.
        /// </summary>
        private void StartServer()
        {
            Log.Info("[PLUGIN] - Checking MPDisplay++ Communication Service....");

            try
            {
                if (MPDisplayService.Status == ServiceControllerStatus.Stopped)
                {
                    Log.Info("[PLUGIN] - Starting MPDisplay++ Communication Service");
                    MPDisplayService.Start();
                    MPDisplayService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }
                else
                {
                    Log.Info("[PLUGIN] - RestartServiceOnStart Is Enabled,  Attempting To Restart MPDisplay++ Communication Service...");
                    MPDisplayService.Stop();
                    MPDisplayService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    MPDisplayService.Start();
                    MPDisplayService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                }

                // The status is read again after the waits, so a start that ends without reaching
                // Running is logged as a failure.
                if (MPDisplayService.Status == ServiceControllerStatus.Running)
                    Log.Info("[PLUGIN] - MPDisplay++ Communication Service IsRunning");
                else
                    Log.Error("[PLUGIN] - Failed To Start MPDisplay++ Communication Service");
            }
            catch (Exception ex)
            {
                Log.Error("[PLUGIN] - Failed To Start MPDisplay++ Communication Service , " + ex);
            }


        }

        /// <summary>
        /// Does nothing when the service is already Stopped. A 30-second timeout or a controller
        /// error is logged rather than thrown, so Stop still returns normally.
        /// </summary>
        private void StopServer()
        {
            Log.Info("[PLUGIN] - RestartServiceOnStart Is Enabled,  Attempting To Stop MPDisplay++ Communication Service...");

            try
            {
                if (MPDisplayService.Status != ServiceControllerStatus.Stopped)
                {
                    MPDisplayService.Stop();
                    MPDisplayService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));

                    if (MPDisplayService.Status == ServiceControllerStatus.Stopped)
                        Log.Info("[PLUGIN] - MPDisplay++ Communication Service Stopped Successfully");

                }
            }
            catch (Exception ex)
            {
                Log.Error("[PLUGIN] - Failed To Stop MPDisplay++ Communication Service , " + ex);
            }


        }
        #endregion

        #region Starting/Stopping

        /// <summary>
        /// Called from Stop before StopServer, so the close request and disconnect still reach a
        /// live service.
        /// </summary>
        private void StopPlugin()
        {
            Log.Info("[PLUGIN] - Stopping MPDisplay++ Plugin...");

            // Unhook what StartPlugin hooked, so nothing sends through the client once it is
            // disconnected and a later start hooks each handler once.
            GUIPropertyManager.OnPropertyChanged -= GUIPropertyManager_OnPropertyChanged;
            GUIWindowManager.OnActivateWindow -= GUIWindowManager_OnActivateWindow;
            GUIWindowManager.Callbacks -= GUIWindowManager_Callbacks;
            GUIGraphicsContext.OnNewAction -= GUIGraphicsContext_OnNewAction;
            g_Player.PlayBackStarted -= g_Player_PlayBackStarted;
            g_Player.PlayBackStopped -= g_Player_PlayBackStopped;
            g_Player.PlayBackEnded -= g_Player_PlayBackEnded;
            g_Player.PlayBackChanged -= g_Player_PlayBackChanged;
            // Stopping the list timer waits for any running poll, so no list message is built
            // after this point.
            StopListTimer();

            // Stop EQ Timer
            StopEQTimer();
            // StopMPDisplay sends its close action through MPPluginClient, so it has to run before
            // Disconnect.
            StopMPDisplay();

            Log.Info("[PLUGIN] - Disconnection MPDisplay++ Plugin From MPDisplay++ Communication Service...");
            MPPluginClient.Disconnect();
        }

        /// <summary>
        /// LoadSettings must come first because the client is constructed from Settings_IPAddress
        /// and Settings_Port. The MediaPortal events are hooked only after Connect, so their
        /// handlers always have a connected client to send through.
        /// </summary>
        private void StartPlugin()
        {
            Log.Info("[PLUGIN] - Starting MPDisplay++ Plugin...");

            // Load Settings
            LoadSettings();

            // Create New Instance Of MPPluginAPi
            MPPluginClient = new MPPluginInstance(Settings_IPAddress, Settings_Port);
            // Register NewUserEvent
            MPPluginClient.OnMPDisplayNewUserConnected += MPPluginClient_OnMPDisplayNewUserConnected;
            // Register MPMessgeReceivedEvent
            MPPluginClient.OnMPMessageReceived += MPPluginClient_OnMPMessageReceived;

            // Connect To Communication Service With ConnectionName
            MPPluginClient.Connect(Settings_ConnectionName);

            // Start MPDisplay++ Gui (If Local)
            StartMPDisplay();


            // Register Media Portal GUI Property Manager, Thread to determine when when a messageable property is changed
            GUIPropertyManager.OnPropertyChanged += GUIPropertyManager_OnPropertyChanged;
           
            // Register Media Portal OnWindowChanged, Thread to determine when the active window changes
            GUIWindowManager.OnActivateWindow += GUIWindowManager_OnActivateWindow;

            // Register Media Portal Callbacks, Thread to determine when a dialog box is open and active 
            GUIWindowManager.Callbacks += GUIWindowManager_Callbacks;

            // Register Media Portal OnNewAction, Thread to determine when a new action has been made
            GUIGraphicsContext.OnNewAction += GUIGraphicsContext_OnNewAction;
      
            // Register Media Portal Player.PlayBackStarted, Thread to determine whats playing and if its has changed
            g_Player.PlayBackStarted += g_Player_PlayBackStarted;
            // Stopped and Ended both report PlaybackType.None and stop the EQ timer; Changed only
            // resends the play type.
            g_Player.PlayBackStopped += g_Player_PlayBackStopped;
            g_Player.PlayBackEnded += g_Player_PlayBackEnded;
            g_Player.PlayBackChanged += g_Player_PlayBackChanged;

            // Update GUI To Current Window
            GUIWindowManager_OnActivateWindow(GUIWindowManager.ActiveWindow);
        }

        /// <summary>
        /// Refreshes MediaPortal's TV progress by calling TVHome.UpdateProgressPercentageBar by
        /// reflection through MPD_DynaInvoke. The call is made only when the TV plugin is enabled,
        /// loaded under the name "TV", and its DLL exists in the Windows plugin folder. Any
        /// exception from the invoke is swallowed.
        /// </summary>
        public static void UpdateTVinfo()
        {
            
            if (PluginManager.IsPlugInEnabled("TvPlugin.dll") && PluginManager.IsPluginNameLoaded("TV") && File.Exists(Config.GetFolder(Config.Dir.Plugins) + @"\Windows\TvPlugin.dll"))
                try {
                    MPD_DynaInvoke.InvokeMethod(Config.GetFolder(Config.Dir.Plugins) + @"\Windows\TvPlugin.dll", "TVHome", "UpdateProgressPercentageBar", null);
                } catch  {}
        }

        /// <summary>
        /// Only acts when the settings mark the GUI as local. Every process with the GUI's process
        /// name is killed first, so a restart never leaves two copies running. If the configured
        /// path is missing, this is only logged, and the kill has already happened.
        /// </summary>
        private void StartMPDisplay()
        {
            if (Settings_HasLocalMPD)
            {
                Log.Info("[PLUGIN] - Starting MPDisplay++ GUI,  Path: " + Settings_LocalMPDpath);
                Process[] procs = Process.GetProcessesByName(@"MPDisplay++");
                foreach (Process p in procs) p.Kill();

                if (File.Exists(Settings_LocalMPDpath))
                {
                    LocalMPD = new Process();
                    LocalMPD.StartInfo.FileName = Settings_LocalMPDpath;
                    LocalMPD.Start();
                    Log.Info("[PLUGIN] - MPDisplay++ GUI Started");
                }
                else
                    Log.Info("[PLUGIN] - Failed To Start MPDisplay++ GUI, File Does Not Exist (" + Settings_LocalMPDpath + ")");
            }
        }

        /// <summary>
        /// Asks the display to close through the client rather than killing LocalMPD, so it also
        /// reaches a display that was not started by this plugin.
        /// </summary>
        private void StopMPDisplay()
        {
            MPPluginClient.SendMultiMsgToMPDisplay(new MPMultiMessage
            {
                MsgType = MultiMessageType.MPAction,
                MPDAction = MPDisplayAction.Close
            });
        }
        #endregion

        #region Settings

        /// <summary>
        /// Every value comes from the "Connection" section, and each has a fallback when the key is
        /// absent, for example 70 ms for the EQ period and port 44444. Settings_ConnectionName is
        /// not read here and keeps its initializer.
        /// </summary>
        private void LoadSettings()
        {
            using (MPD_Xml settings = new MPD_Xml(ConfigXmlFile))
            {
                Log.Info("[PLUGIN] - Loading Plugin Settings, File: " + settings.FileName);
                Settings_EQspeed = settings.GetValueAsInt("Connection", "EQUpdateSpeed(ms)", 70);
                Settings_UseTrueEQ = settings.GetValueAsBool("Connection", "UseTrueEQ", false);
                Settings_HasLocalMPD = settings.GetValueAsBool("Connection", "MPDisplayIsLocal", false);
                Settings_LocalMPDpath = settings.GetValueAsString("Connection", "MPDisplayLocalPath", String.Empty);
                Settings_NetworkSupportEnabled = settings.GetValueAsBool("Connection", "NetworkSupport", false);
                Settings_IPAddress = settings.GetValueAsString("Connection", "IPAddress", "127.0.0.1");
                Settings_Port = settings.GetValueAsInt("Connection", "Port", 44444);

                Log.Info("[PLUGIN] - Loading Tag Conversion List, File: " + settings.FileName);
            }
        }

        /// <summary>
        /// When true, watched image properties are sent as file bytes as well as paths, so a remote
        /// display can show images it cannot open from disk.
        /// </summary>
        private bool Settings_NetworkSupportEnabled = false;
        private bool Settings_HasLocalMPD = false;
        private string Settings_LocalMPDpath = string.Empty;
        private bool Settings_UseTrueEQ = false;
        private string Settings_ConnectionName = "MPDisplayPlugin";
        private string Settings_IPAddress = "127.0.0.1";
        private int Settings_Port = 44444;
        private int Settings_EQspeed = 70;

        #endregion

        #region MPPlugin Data

        /// <summary>
        /// Created anew on each StartPlugin. Every Send* helper goes through it, so those helpers
        /// need StartPlugin to have run first.
        /// </summary>
        private MPPluginInstance MPPluginClient;

        private MPD2_Log Log = new MPD2_Log();

        /// <summary>
        /// Tracks the dialog state seen on the previous callback, so GUIWindowManager_Callbacks
        /// reacts only to the moment a dialog opens or closes.
        /// </summary>
        private bool IsDialogVisible = false;
        /// <summary>
        /// Polls ListManager every 500 ms while a non-menu, non-fullscreen window is active; it is
        /// null when stopped.
        /// </summary>
        private Timer ListTimer;
        private List<string> PropertyLabelsToWatch = new List<string>();
        private List<string> PropertyImagesToWatch = new List<string>();
        /// <summary>
        /// Maps each watched percent tag to the integer value last sent. New tags start at 0, so a
        /// first value below 1 is not sent by the percent branch.
        /// </summary>
        private Dictionary<string, int> PercentsToWatch = new Dictionary<string, int>();
        /// <summary>
        /// Keys are comma-joined lists of source tags, and each value is the single tag their
        /// changes are re-sent under.
        /// </summary>
        private Dictionary<string, string> TagConversionList = new Dictionary<string, string>();
        /// <summary>
        /// Tags whose current values are pushed when a display user connects: watched images,
        /// labels and each part of a merge key. Percent tags are not included, and merge parts can
        /// repeat.
        /// </summary>
        private List<string> TriggerPropertys = new List<string>();

        #endregion

        #region BassEQControl Stuff

        private Timer EQTimer;
        private Process LocalMPD;

        /// <summary>
        /// The flag value passed to BASS_ChannelGetData to request FFT data, as named in its
        /// comment.
        /// </summary>
        private const int BassDataFft512 = -2147483647; // BASSData.BASS_DATA_FFT512

        /// <summary>
        /// Only the first 70 entries are ever written by DisplayEQ. The whole array is sent each
        /// tick, so the rest stay 0.
        /// </summary>
        int[] LastEQ = new int[1280];
        float[] EqFftData = new float[1280]; // Array Length, based on  enum BASSData.BASS_DATA_FFT512
        byte[] EqArray = new byte[1280]; // Array Length, based on  enum BASSData.BASS_DATA_FFT512

        #endregion

        #region Connection Events

        /// <summary>
        /// Runs on whatever thread the client raises the event on. List focus and select are routed
        /// by currentListType; an Action message builds a MediaPortal Action from the numeric id
        /// and injects it; a Window message activates that window id. Any other message type is
        /// ignored.
        /// </summary>
        private void MPPluginClient_OnMPMessageReceived(object sender, MPMessage message)
        {
            if (message.MessageType == MPMessageType.ListFocus)
            {
                FocusListItem(message.ListText, message.ListIndex);

            }
            else if (message.MessageType == MPMessageType.ListSelect)
            {
                SelectListItem(message.ListText, message.ListIndex);
            }

            else if (message.MessageType == MPMessageType.Action)
            {
                Action action = new Action((Action.ActionType)message.ActionId, 0, 0);
                Log.Info("[ACTION] - MPPluginClient_OnMPMessageReceived() - Mediaportal Message Received, ActionType = Action, ActionID = " + action.wID);
                GUIGraphicsContext.OnAction(action);

            }
            else if (message.MessageType == MPMessageType.Window)
            {
                Log.Info("[ACTION] - MPPluginClient_OnMPMessageReceived() - Mediaportal Message Received, Action = Window, WindowID =" + message.WindowId);
                GUIWindowManager.ActivateWindow(message.WindowId, true);
            }
        }

        /// <summary>
        /// Merges the new user's watch requests into the shared collections, each under its own
        /// lock, and skips tags that are already present, so several users share one entry. A merge
        /// request is kept only when MergeValues contains a comma, for example "#a,#b". Afterwards,
        /// UpdatePropertys pushes current values so the new user is not blank.
        /// </summary>
        private void MPPluginClient_OnMPDisplayNewUserConnected(object sender, MPDisplayUser Newuser)
        {
            if (Newuser.PropertyWatch.Count != 0)
            {
                foreach (PropertyValue message in Newuser.PropertyWatch)
                {
                    if (message.PropertyType == PropertyType.Image)
                    {
                        lock (PropertyImagesToWatch)
                        {
                            if (!PropertyImagesToWatch.Contains(message.PropertyTag))
                            {
                                PropertyImagesToWatch.Add(message.PropertyTag);
                                // TriggerPropertys is not locked here, and it is also extended in
                                // the merge branch below.
                                TriggerPropertys.Add(message.PropertyTag);
                                Log.Debug("Add Property - Image - " + message.PropertyTag);
                            }
                        }
                    }
                    else if (message.PropertyType == PropertyType.Label)
                    {
                        lock (PropertyLabelsToWatch)
                        {
                            if (!PropertyLabelsToWatch.Contains(message.PropertyTag))
                            {
                                PropertyLabelsToWatch.Add(message.PropertyTag);
                                TriggerPropertys.Add(message.PropertyTag);
                                Log.Debug("Add Property - Label - " + message.PropertyTag);
                            }
                        }
                    }
                    else if (message.PropertyType == PropertyType.Percent)
                    {
                        lock (PercentsToWatch)
                        {
                            if (!PercentsToWatch.ContainsKey(message.PropertyTag))
                            {
                                PercentsToWatch.Add(message.PropertyTag, 0);
                                Log.Debug("Add Property - Percent - " + message.PropertyTag);
                            }
                        }
                    }
                    else if (message.PropertyType == PropertyType.MergeProperty)
                    {
                        lock (TagConversionList)
                        {
                            if (!TagConversionList.ContainsKey(message.MergeValues))
                            {
                                if (message.MergeValues.Contains(","))
                                {
                                    // Each part of the merge key becomes a trigger; for "#a,#b"
                                    // both "#a" and "#b" are pushed on the next connect.
                                    TriggerPropertys.AddRange(message.MergeValues.Split(','));
                                    TagConversionList.Add(message.MergeValues, message.PropertyTag);
                                    Log.Debug("Add Property - Merge Property - Tag:" + message.PropertyTag + ", Values:" + message.MergeValues);
                                }
                            }
                        }
                    }
                }
            }
            UpdatePropertys();
        }

        /// <summary>
        /// Sends the current value of each trigger tag and skips null or empty values; image tags
        /// are sent as plain text paths here. The final call resends the active window and rebuilds
        /// its list, so a newly connected display also gets the list state.
        /// </summary>
        private void UpdatePropertys()
        {
            foreach (var prop in TriggerPropertys)
            {
                string value = (GUIPropertyManager.GetProperty(prop));
                if (!String.IsNullOrEmpty(value))
                    SendPropertyMessage(new MPProperty { Tag = prop,  TagValue = value,  IsImage = false });
            }
            GUIWindowManager_OnActivateWindow(GUIWindowManager.ActiveWindow);
        }
        #endregion

        #region Send Data

        /// <summary>
        /// Each Send helper wraps its payload in a multi-message with the matching MsgType;
        /// properties and lists use dedicated client calls instead.
        /// </summary>
        private void SendWindowMessage(MPWindowMessage winMsg)
        {
            MPPluginClient.SendMultiMsgToMPDisplay(new MPMultiMessage
            {
                MsgType = MultiMessageType.Window,
                WindowMessage = winMsg
            });
        }

        private void SendPlayerMessage(MPPlayerMessage playMsg)
        {
            MPPluginClient.SendMultiMsgToMPDisplay(new MPMultiMessage
            {
                MsgType = MultiMessageType.Player,
                PlayerMessage = playMsg
            });
        }

        private void SendActionMessage(int actionId)
        {
            MPPluginClient.SendMultiMsgToMPDisplay(new MPMultiMessage
            {
                MsgType = MultiMessageType.MediaPortalAction,
                ActionMessage = actionId
            });
        }

        private void SendEqualizerMessage(int[] EQdata)
        {
            MPPluginClient.SendMultiMsgToMPDisplay(new MPMultiMessage
            {
                MsgType = MultiMessageType.Equalizer,
                EQData = EQdata
            });
        }

        private void SendPropertyMessage(MPProperty prop)
        {
            MPPluginClient.SendPropertyToMPDisplay(prop);
        }

        private void SendPropertyMessage(string tag, string tagvalue)
        {
            MPPluginClient.SendPropertyToMPDisplay(new MPProperty { IsImage =false, Tag = tag, TagValue = tagvalue});
        }

        private void SendListMessage(MPGUIList list)
        {
            MPPluginClient.SendGUIListToMPDisplay(list);
        }
        #endregion

        #region MP Events

        /// <summary>
        /// Detects the moment a dialog opens or closes by comparing GUIWindowManager.IsRouted with
        /// IsDialogVisible. On opening, it sends the dialog id, captures the routed window and
        /// sends its contents. On closing, it sends dialog id -1 and resends the active window so
        /// the underlying list returns. While a dialog stays open, every callback also resends the
        /// focused dialog item.
        /// </summary>
        private void GUIWindowManager_Callbacks()
        {
            if (GUIWindowManager.IsRouted && !IsDialogVisible)
            {
                SendWindowMessage(new MPWindowMessage { WindowType = WindowType.Dialog, Dialog = new MPDialog { DialogId = GUIWindowManager.ActiveWindowEx } });
                IsDialogVisible = true;
                CurrentDialog = GUIWindowManager.GetWindow(GUIWindowManager.RoutedWindow);
                DialogManager(CurrentDialog);
            }
            else if (!GUIWindowManager.IsRouted && IsDialogVisible)
            {
                IsDialogVisible = false;
                SendWindowMessage(new MPWindowMessage { WindowType = WindowType.Dialog, Dialog = new MPDialog { DialogId = -1 } });
                GUIWindowManager_OnActivateWindow(GUIWindowManager.ActiveWindow);
            }

            if (IsDialogVisible)
            { DialogOnAction(); }
        }



        /// <summary>
        /// Ending and stopping both reset the display to no playback and stop the EQ sampler.
        /// </summary>
        private void g_Player_PlayBackEnded(g_Player.MediaType type, string filename)
        {
            SendPlayerMessage(new MPPlayerMessage
            {
                playType = PlaybackType.None,
                IsFullscreen = false
            });
            StopEQTimer();
        }

        private void g_Player_PlayBackStopped(g_Player.MediaType type, int stoptime, string filename)
        {
            SendPlayerMessage(new MPPlayerMessage
            {
                playType = PlaybackType.None,
                IsFullscreen = false
            });
            StopEQTimer();
        }

        /// <summary>
        /// The EQ timer starts only for music, radio or unknown media, and StartEQTimer also
        /// requires the UseTrueEQ setting.
        /// </summary>
        private void g_Player_PlayBackStarted(g_Player.MediaType type, string filename)
        {
            SendPlayerMessage(new MPPlayerMessage
            {
                playType = GetPlayType(),
                IsFullscreen = GUIGraphicsContext.IsFullScreenVideo
            });

            if (type == g_Player.MediaType.Music || type == g_Player.MediaType.Radio || type == g_Player.MediaType.Unknown)
            {
                StartEQTimer();
            }
        }

        private void g_Player_PlayBackChanged(g_Player.MediaType type, int stoptime, string filename)
        {
            SendPlayerMessage(new MPPlayerMessage
            {
                playType = GetPlayType(),
                IsFullscreen = GUIGraphicsContext.IsFullScreenVideo
            });
        }

        /// <summary>
        /// Forwards the numeric id of every MediaPortal action except 2000.
        /// </summary>
        private void GUIGraphicsContext_OnNewAction(Action action)
        {
            if ((int)action.wID != 2000)
                SendActionMessage((int)action.wID);
        }

        /// <summary>
        /// Refreshes TV progress first when TV is playing, so the window message follows up-to-date
        /// TV properties. CheckForMPListType then resets and restarts list tracking for the new
        /// window.
        /// </summary>
        private void GUIWindowManager_OnActivateWindow(int windowId)
        {
            if (g_Player.Playing && g_Player.IsTV)
            {
                UpdateTVinfo();
            }
            SendWindowMessage(new MPWindowMessage { WindowType = WindowType.Window, Window = new MPWindow { WindowId = windowId } });
            CheckForMPListType(windowId);
         }

        /// <summary>
        /// Routing order is percent, then image, then label, then merge. The first three return
        /// once matched, so a tag in several collections is handled by the earliest match. In
        /// windows 0, 34 and 35, a non-empty #highlightedbutton value is also sent as #hoverthumb
        /// before routing.
        /// </summary>
        private void GUIPropertyManager_OnPropertyChanged(string tag, string tagValue)
        {
            if (GUIWindowManager.ActiveWindow == 0 || GUIWindowManager.ActiveWindow == 34 || GUIWindowManager.ActiveWindow == 35)
            {
                if (tag.Equals("#highlightedbutton") && tagValue != string.Empty)
                {
                    SendPropertyMessage(new MPProperty {  Tag = "#hoverthumb", TagValue = tagValue, IsImage = false });
                }
            }

            // Percent properties are sent only when their integer part changes, e.g. 41.2 then
            // 41.9 sends nothing the second time. Either decimal separator is read; a value that
            // is not a number falls through like an unchanged one.
            lock (PercentsToWatch)
            {
                double percent;
                // The comma is replaced before parsing with the invariant culture, so "41,7" and
                // "41.7" both read as 41.7.
                if (PercentsToWatch.ContainsKey(tag) && Double.TryParse(tagValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out percent))
                {
                    int result = 0;
                    PercentsToWatch.TryGetValue(tag, out result);
                    // The cast truncates toward zero. For example, stored 41 and incoming "42.3"
                    // gives 42, which is stored and sent as "42".
                    if ((int)percent != result)
                    {
                        // Update the Dictionary
                        int value = (int)percent;
                        // Remove then Add replaces the stored value for an existing key.
                        PercentsToWatch.Remove(tag);
                        PercentsToWatch.Add(tag, value);

                        // Send Message
                        var prop = new MPProperty { Tag = tag, TagValue = value.ToString() };
                        SendPropertyMessage(prop);
                        return;
                    }
                }
            }
            lock (PropertyImagesToWatch)
            {
                if (PropertyImagesToWatch.Contains(tag))
                {
                    // The bytes are sent before the path. ReadImageBytesFromFile returns null when
                    // the file cannot be read, and that null is still sent.
                    if (Settings_NetworkSupportEnabled)
                    {
                        SendPropertyMessage(new MPProperty { Tag = tag, Image = this.ReadImageBytesFromFile(tagValue), IsImage = true });
                    }
                    SendPropertyMessage(new MPProperty { Tag = tag, TagValue = tagValue, IsImage = false });
                    return;
                }
            }
            lock (PropertyLabelsToWatch)
            {
                if (PropertyLabelsToWatch.Contains(tag))
                {
                    var prop = new MPProperty { Tag = tag, TagValue = tagValue, IsImage = false };
                    SendPropertyMessage(prop);
                    return;
                }
            }
            // Merge handling is last and has no return.
            lock (TagConversionList)
            {
                if (TagConversionList.Keys.Count != 0)
                {
                    // Matches by substring on the joined key. For a key "#a,#b" mapped to "#m", a
                    // change to "#b" is sent as tag "#m" with only #b's own value. The first key
                    // containing the tag wins.
                    string keytag = TagConversionList.Keys.ToList().Find(s => s.Contains(tag));
                    if (!String.IsNullOrEmpty(keytag))
                    {
                        string mergetag = string.Empty;
                        TagConversionList.TryGetValue(keytag, out mergetag);
                        if (!String.IsNullOrEmpty(mergetag))
                        {
                            var prop = new MPProperty { Tag = mergetag, TagValue = tagValue, IsImage = false };
                            SendPropertyMessage(prop);
                        }
                    }
                }
            }
        }
        #endregion

        #region Facade List Control

        /// <summary>
        /// Tells SelectListItem and FocusListItem how to apply a remote choice; None makes both
        /// ignore it.
        /// </summary>
        private enum CurrentListType
        {
            FacadeList, ButtonList, MenuList, None
        }

        /// <summary>
        /// These static fields describe the list last seen or sent. They are written by the timer
        /// callback and by MediaPortal event handlers without a lock.
        /// </summary>
        static CurrentListType currentListType = CurrentListType.None;
        static GUIWindow CurrentWindow = null;
        static GUIMenuControl CurrentMenu = null;
        static GUIFacadeControl CurrentFacade = null;
        static GUIGroup CurrentButtonList = null;
        static List<GUIFacadeControl> FacadeList = new List<GUIFacadeControl>();
        /// <summary>
        /// Set while ListManager runs. If a tick finds it set, that tick returns at once instead of
        /// overlapping a slower previous poll.
        /// </summary>
        static bool IsBuildingList = false;
        /// <summary>
        /// A snapshot of the facade items last sent, compared against on each poll so an unchanged
        /// list is not resent.
        /// </summary>
        static List<GUIListItem> PreviousGUIList = new List<GUIListItem>();


        /// <summary>
        /// Always clears the current list first, which also sends a blank list. Windows 0 and 34
        /// then get their menu sent once, with no polling. Any other window starts polling, unless
        /// fullscreen video is showing, in which case the display keeps the blank list.
        /// </summary>
        private void CheckForMPListType(int windowid)
        {
            StopFacadeListManager();

            if (windowid == 0 || windowid == 34)
            {
                GetAndSendMenuListItems();
            }
            else
            {
                if (!GUIGraphicsContext.IsFullScreenVideo)
                {
                    StartFacadeListManager();
                }
            }
        }

        /// <summary>
        /// StopListTimer runs before the resets and the blank list, so a poll cannot resend old
        /// items after them.
        /// </summary>
        private void StopFacadeListManager()
        {
            Log.Debug("[GUILIST] - Stopping Facade List Manager Thread");
            StopListTimer();
            PreviousGUIList.Clear();
            buttonListSent = false;
            CurrentButtonList = null;
            currentListType = CurrentListType.None;
            SendBlankList();
        }

        private void StartFacadeListManager()
        {
            Log.Debug("[GUILIST] - Starting Facade List Manager Thread");
            StartListTimer();

        }

        /// <summary>
        /// Timer callback, every 500 ms. It reads the focused control of the active window. A
        /// facadeview sends or updates the facade list. A button whose parent is a group sends that
        /// group as a button list. Any other control clears a previously sent button list. A
        /// focused button always clears the facade snapshot, so returning to the facade later
        /// resends it.
        /// </summary>
        private void ListManager(object state)
        {
            if (!IsBuildingList)
            {
                IsBuildingList = true;

                CurrentWindow = GUIWindowManager.GetWindow(GUIWindowManager.ActiveWindow);
                if (CurrentWindow != null)
                {
                    GUIControl ctrl = CurrentWindow.GetControl(CurrentWindow.GetFocusControlId());
                    if (ctrl != null)
                    {
                        if (ctrl.Type == "facadeview")
                        {
                            buttonListSent = false;
                            CurrentButtonList = null;
                            GetAndSendFacadeListItems();
                        }
                        else if (ctrl.Type.Contains("button") && ctrl.ParentControl != null)
                        {
                            if (ctrl.ParentControl.Type == "group")
                            {
                                PreviousGUIList.Clear();
                                GetAndSendGroupListItems();
                            }
                        }
                        else
                        {
                            if (buttonListSent)
                                SendBlankList();
                            CurrentButtonList = null;
                        }
                    }
                }
                IsBuildingList = false;
            }
        }

        /// <summary>
        /// Dialogs are checked inside the FacadeList branch because DialogManager sets
        /// currentListType to FacadeList for dialog lists and buttons.
        /// </summary>
        private void SelectListItem(string selectText, int SelectIndex)
        {
            if (currentListType == CurrentListType.FacadeList)
            {
                if (IsDialogVisible)
                {
                    SelectDialogListButton(SelectIndex, selectText, true);
                }
                else
                {
                    SelectFacadeListButton(SelectIndex, true);
                }
            }
            else if (currentListType == CurrentListType.MenuList)
            {
                SelectMenuListButton(selectText);
            }
            else if (currentListType == CurrentListType.ButtonList)
            {
                FocusButtonListButton(CurrentButtonList, selectText, true);
            }
        }

        /// <summary>
        /// Same routing as SelectListItem but without the select action; menu lists cannot take
        /// focus, as the comment below states.
        /// </summary>
        private void FocusListItem(string focusText, int SelectIndex)
        {
            if (currentListType == CurrentListType.FacadeList)
            {
                if (IsDialogVisible)
                {
                    SelectDialogListButton(SelectIndex, focusText, false);
                }
                else
                {
                    SelectFacadeListButton(SelectIndex, false);
                }
            }
            else if (currentListType == CurrentListType.MenuList)
            {
                // We cant really focus a menu due to the way its setup in mediaportal
                // Its a fake list
            }
            else if (currentListType == CurrentListType.ButtonList)
            {
                FocusButtonListButton(CurrentButtonList, focusText, false);
            }
        }

        private void SendBlankList()
        {
            Log.Debug("[GUILIST] - Blank List Items Sent");
            PreviousGUIList.Clear();
            buttonListSent = false;
            currentListType = CurrentListType.None;
            SendListMessage(new MPGUIList
            {
                ListItems = new List<MPGUIListItem>(),
                ListType = GUIListType.Clear
            });
        }

        /// <summary>
        /// Starts polling after 1000 ms and then every 500 ms; it does nothing if a timer already
        /// exists, so repeated window changes do not stack timers.
        /// </summary>
        private void StartListTimer()
        {
            if (ListTimer == null)
            {
                ListTimer = new System.Threading.Timer(this.ListManager, null, 1000, 500);
            }
        }

        private void StopListTimer()
        {
            if (ListTimer != null)
            {
                // Waits for a running poll, so its list cannot follow the blank list sent next.
                using (var stopped = new ManualResetEvent(false))
                {
                    ListTimer.Dispose(stopped);
                    stopped.WaitOne();
                }
                // Cleared so that StartListTimer creates a new timer next time.
                ListTimer = null;
            }
        }

        /// <summary>
        /// Takes the first child of the active window whose exact type is GUIMenuControl and sends
        /// one item per button text. currentListType changes only if such a menu exists.
        /// </summary>
        private void GetAndSendMenuListItems()
        {
            CurrentMenu = GUIWindowManager.GetWindow(GUIWindowManager.ActiveWindow).Children.ToList().Find(c => c.GetType() == typeof(GUIMenuControl)) as GUIMenuControl;
            if (CurrentMenu != null)
            {
                MPGUIList list = new MPGUIList
                                 {
                                     ListType = GUIListType.MenuList,
                                     ListItems = new List<MPGUIListItem>(CurrentMenu.ButtonInfos.Select(items => new MPGUIListItem { Label = items.Text }))
                                 };
                SendListMessage(list);
                Log.Debug("[GUILIST] - Menu List Items Sent");

                currentListType = CurrentListType.MenuList;
            }
        }

        /// <summary>
        /// Matches by exact text, takes the first button with it, and opens that button's PluginID
        /// window. Without a match, nothing happens.
        /// </summary>
        private void SelectMenuListButton(string selectedText)
        {
            if (CurrentMenu != null)
            {
                MenuButtonInfo button = CurrentMenu.ButtonInfos.Find(i => i.Text == selectedText);

                if (button != null)
                {
                    GUIWindowManager.ActivateWindow(button.PluginID);
                }
            }

        }

        /// <summary>
        /// A null item list means CoverFlow or an unhandled layout. In that case a blank list is
        /// sent only if facade items were sent before, which avoids sending a blank list on every
        /// poll.
        /// </summary>
        private void GetAndSendFacadeListItems()
        {
            CurrentFacade = GetCurrentFacade();
            if (CurrentFacade != null)
            {
                List<GUIListItem> items = GetListItems(CurrentFacade);
                if (items != null)
                {
                    if (HasFacadeItemsChanged(items))
                    {
                        // The returned list is the facade's own list, so it is copied to keep a
                        // snapshot that later facade changes cannot alter.
                        PreviousGUIList = new List<GUIListItem>(CompileAndSendListItems(items));
                    }
                }
                else
                {
                    if (PreviousGUIList.Count != 0)
                        SendBlankList();
                }
            }
        }

        /// <summary>
        /// Returns true on a count change or an empty list. With equal counts above 1, it compares
        /// the second and last labels; with one item, only that last label is compared. For
        /// example, a previous list a,b,c and a new list a,b,d has equal counts and an unchanged
        /// second label, but a different last label, so it is resent. A change only in the middle,
        /// or only at index 0, goes undetected.
        /// </summary>
        private bool HasFacadeItemsChanged(List<GUIListItem> items)
        {
            if (PreviousGUIList.Count != items.Count || items.Count == 0)
            {
                return true;
            }
            else
            {
                if (PreviousGUIList.Count > 1 && items.Count > 1)
                {
                    if (PreviousGUIList[1].Label != items[1].Label || 
                        PreviousGUIList[PreviousGUIList.Count - 1].Label != items[items.Count - 1].Label)
                    {
                        return true;
                    }
                }
            }
            if (PreviousGUIList[PreviousGUIList.Count - 1].Label != items[items.Count - 1].Label)
            {
                return true;
            }
            return false;
        }
 
        /// <summary>
        /// Folders are sent with brackets, so a folder "Music" shows as "[Music]". The same list
        /// instance is returned for the caller to copy.
        /// </summary>
        private List<GUIListItem> CompileAndSendListItems(List<GUIListItem> items)
        {
            lock (items)
            {
                SendListMessage(new MPGUIList
                {
                    ListType = GUIListType.FacadeList,
                    ListItems = new List<MPGUIListItem>(items.Select(
                        i => new MPGUIListItem
                        {
                            Label = i.IsFolder ? "[" + i.Label + "]" : i.Label,
                            Label2 = i.Label2
                        }))
                });
                currentListType = CurrentListType.FacadeList;
                Log.Debug("[GUILIST] - FacadeView List Items Sent");

                return items;
            }
        }

        /// <summary>
        /// LargeIcons and SmallIcons both read ThumbnailLayout's items. CoverFlow and any unlisted
        /// layout return null, which the caller treats as "no list".
        /// </summary>
        private List<GUIListItem> GetListItems(GUIFacadeControl facade)
        {
            if (facade != null)
            {
                switch (facade.CurrentLayout)
                {
                    case GUIFacadeControl.Layout.AlbumView:
                        return facade.AlbumListLayout.ListItems;
                    case GUIFacadeControl.Layout.CoverFlow:
                        return null;
                    case GUIFacadeControl.Layout.Filmstrip:
                        return facade.FilmstripLayout.ListItems;
                    case GUIFacadeControl.Layout.LargeIcons:
                        return facade.ThumbnailLayout.ListItems;
                    case GUIFacadeControl.Layout.List:
                        return facade.ListLayout.ListItems;
                    case GUIFacadeControl.Layout.Playlist:
                        return facade.PlayListLayout.ListItems;
                    case GUIFacadeControl.Layout.SmallIcons:
                        return facade.ThumbnailLayout.ListItems;
                    default:
                        return null;
                }
            }

            return null;
        }
         
        /// <summary>
        /// Recursively collects every facade inside group and action-group children into the shared
        /// FacadeList; exact type checks skip subclasses.
        /// </summary>
        private void CheckGUIGroup(GUIGroup Group)
        {
            foreach (GUIControl control in Group.Children)
            {
                if (control.GetType() == typeof(GUIFacadeControl))
                {
                    FacadeList.Add(control as GUIFacadeControl);
                }

                if (control.GetType() == typeof(GUIGroup) || control.GetType() == typeof(GUIActionGroup))
                {
                    CheckGUIGroup(control as GUIGroup);
                }
            }
        }

        /// <summary>
        /// Rebuilds FacadeList from scratch on each call, searching top-level children and nested
        /// groups. A single facade is returned whether it is visible or not. With several, the
        /// first visible one in search order is returned; if none is visible, the result is null.
        /// </summary>
        public GUIFacadeControl GetCurrentFacade()
        {
            FacadeList.Clear();
            foreach (GUIControl control in GUIWindowManager.GetWindow(GUIWindowManager.ActiveWindow).Children)
            {
                if (control.GetType() == typeof(GUIGroup) || control.GetType() == typeof(GUIActionGroup))
                {
                    CheckGUIGroup(control as GUIGroup);
                }

                if (control.GetType() == typeof(GUIFacadeControl))
                {
                    FacadeList.Add(control as GUIFacadeControl);
                }
            }

            if (FacadeList.Count > 0)
            {
                if (FacadeList.Count > 1)
                {
                    foreach (GUIFacadeControl list in FacadeList)
                    {
                        if (list.IsVisible)
                            return list;
                    }
                }
                else
                {
                    return FacadeList.ElementAt(0);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the facade's selected index. When select is true, it also injects
        /// ACTION_SELECT_ITEM, so a remote select behaves like pressing select on that item.
        /// </summary>
        private void SelectFacadeListButton(int selectedIndex, bool select)
        {
            if (CurrentFacade != null)
            {
                if (selectedIndex <= CurrentFacade.Count)
                {
                    CurrentFacade.SelectedListItemIndex = selectedIndex;
                    if (select)
                    {
                        Action action = new Action(Action.ActionType.ACTION_SELECT_ITEM, 0, 0);
                        GUIGraphicsContext.OnAction(action);
                    }
                }
            }
        }
        #endregion

        #region Button List Control

        /// <summary>
        /// True once a button group's items are sent. It stops resending while focus stays in the
        /// group, and it tells ListManager a blank list is needed when focus leaves.
        /// </summary>
        private bool buttonListSent = false;

        /// <summary>
        /// The first poll in a group only stores the group, and a later poll sends it, so a button
        /// list appears at least one poll after focus arrives. The six listed button types copy
        /// their label only when enabled. An item is kept only when its Label differs from "".
        /// Nothing is sent, and buttonListSent stays false, when no item qualifies.
        /// </summary>
        private void GetAndSendGroupListItems()
        {
            if (CurrentButtonList == null)
            {
                CurrentButtonList = GetCurrentButtonList();
            }
            else
            {
                if (!buttonListSent)
                {
                    MPGUIList list = new MPGUIList();
                    list.ListType = GUIListType.ButtonList;
                    list.ListItems = new List<MPGUIListItem>();
                    foreach (var ctrl in CurrentButtonList.Children)
                    {
                        MPGUIListItem Item = new MPGUIListItem();

                        if (ctrl.GetType() == typeof(GUIButtonControl))
                        {
                            GUIButtonControl button = ctrl as GUIButtonControl;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        else if (ctrl.GetType() == typeof(GUISortButtonControl))
                        {
                            GUISortButtonControl button = ctrl as GUISortButtonControl;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        else if (ctrl.GetType() == typeof(GUIToggleButtonControl))
                        {
                            GUIToggleButtonControl button = ctrl as GUIToggleButtonControl;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        else if(ctrl.GetType() == typeof(GUICheckButton))
                        {
                            GUICheckButton button = ctrl as GUICheckButton;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        else if (ctrl.GetType() == typeof(GUISelectButtonControl))
                        {
                            GUISelectButtonControl button = ctrl as GUISelectButtonControl;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        else if (ctrl.GetType() == typeof(GUIUpDownButton))
                        {
                            GUIUpDownButton button = ctrl as GUIUpDownButton;
                            if (button.IsEnabled)
                                Item.Label = button.Label;
                        }
                        if (Item.Label != "")
                            list.ListItems.Add(Item);
                    }
                    if (list.ListItems.Count != 0)
                    {
                        SendListMessage(list);
                        
                        buttonListSent = true;

                        currentListType = CurrentListType.ButtonList;
                        Log.Debug("[GUILIST] - ButtonGroup List Items Sent");
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses CurrentWindow from the running ListManager poll and returns the focused control's
        /// parent only when its exact type is GUIGroup.
        /// </summary>
        private GUIGroup GetCurrentButtonList()
        {
            GUIControl ctrl = CurrentWindow.GetControl(CurrentWindow.GetFocusControlId());
            if (ctrl != null && ctrl.ParentControl.GetType() == typeof(GUIGroup))
            {
                return (GUIGroup)ctrl.ParentControl;
            }
            return null;
        }

        /// <summary>
        /// Walks the stored CurrentButtonList, not btnGroup. It marks the button whose label
        /// exactly equals focusText as selected and focused, and clears every other listed button
        /// type. With select true, ACTION_SELECT_ITEM is injected afterwards.
        /// </summary>
        private void FocusButtonListButton(GUIGroup btnGroup, string focusText, bool select)
        {
            if (CurrentButtonList != null)
            {
                foreach (var ctrl in CurrentButtonList.Children)
                {
                    if (ctrl.GetType() == typeof(GUIButtonControl))
                    {
                        GUIButtonControl button = ctrl as GUIButtonControl;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                    else if (ctrl.GetType() == typeof(GUISortButtonControl))
                    {
                        GUISortButtonControl button = ctrl as GUISortButtonControl;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                    else if (ctrl.GetType() == typeof(GUIToggleButtonControl))
                    {
                        GUIToggleButtonControl button = ctrl as GUIToggleButtonControl;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                    else if (ctrl.GetType() == typeof(GUICheckButton))
                    {
                        GUICheckButton button = ctrl as GUICheckButton;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                    else if (ctrl.GetType() == typeof(GUISelectButtonControl))
                    {
                        GUISelectButtonControl button = ctrl as GUISelectButtonControl;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                    else if (ctrl.GetType() == typeof(GUIUpDownButton))
                    {
                        GUIUpDownButton button = ctrl as GUIUpDownButton;
                        SetButtonMenuButtonFocus(button, button.Label, focusText);
                    }
                }

                if (select)
                {
                    Action action = new Action(Action.ActionType.ACTION_SELECT_ITEM, 0, 0);
                    GUIGraphicsContext.OnAction(action);
                }
            }
        }
        
        private void SetButtonMenuButtonFocus(GUIControl ctrl, string label, string focustext)
        {
            if (label.Equals(focustext))
            {
                ctrl.Selected = true;
                ctrl.Focus = true;
            }
            else
            {
                ctrl.Selected = false;
                ctrl.Focus = false;
            }
        }
        #endregion

        #region Dialog Support

        /// <summary>
        /// Set by DialogManager. It decides whether SelectDialogListButton targets a list control
        /// or the dialog's buttons.
        /// </summary>
        bool isListcontrolDialog = false;
        GUIWindow CurrentDialog = null;
        GUIListControl CurrentDialogList;

        /// <summary>
        /// Sends Selected Dialog Button/List To MPDisplay++
        /// </summary>
        private void DialogOnAction()
        {
            if (IsDialogVisible && CurrentDialog != null)
            {
                // Called on every callback while a dialog is open, so #Dialog.SelectedListItem
                // follows focus changes. A button with an empty label sends nothing.
                GUIControl ctrl = CurrentDialog.GetControl(CurrentDialog.GetFocusControlId());
                if (ctrl != null)
                {
                    if (ctrl.Type.Contains("button"))
                    {
                        GUIButtonControl button = ctrl as GUIButtonControl;
                        if (button != null)
                        {
                            if(button.Label != string.Empty)
                                SendPropertyMessage("#Dialog.SelectedListItem", button.Label);
                        }
                    }
                    else if (ctrl.Type == "listcontrol")
                    {
                        GUIListControl listControl = ctrl as GUIListControl;
                        if (listControl != null)
                        {
                            // Reads the item at the list's current selected index and sends its
                            // label.
                            GUIListItem item = listControl.ListItems.ElementAt(listControl.SelectedListItemIndex);
                            if (item != null)
                                SendPropertyMessage("#Dialog.SelectedListItem", item.Label);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends Dialog Button/List/Label/Images To MPDisplay++
        /// </summary>
        /// <param name="dialog"></param>
        private void DialogManager(GUIWindow dialog)
        {
            // Each label and fade label is sent as "#Dialog.Label" plus its control id; id 4, for
            // example, becomes "#Dialog.Label4". A list control is sent at once if visible and
            // marks the dialog as a list dialog. Buttons with text are gathered and sent as one
            // list at the end, but only for dialogs with no list control.
            if (dialog != null)
            {
                isListcontrolDialog = false;

                MPGUIList list = new MPGUIList();
                list.ListType = GUIListType.FacadeList;
                list.ListItems = new List<MPGUIListItem>();

                foreach (var ctrl in dialog.controlList)
                {
                    if (ctrl.GetType() == typeof(GUILabelControl))
                    {
                        GUILabelControl label = ctrl as GUILabelControl;
                        if (label != null)
                        {
                            SendPropertyMessage("#Dialog.Label" + label.GetID, label.Label);
                        }
                    }
                    else if (ctrl.GetType() == typeof(GUIFadeLabel))
                    {
                        GUIFadeLabel fadeLabel = ctrl as GUIFadeLabel;
                        if (fadeLabel != null)
                        {
                            SendPropertyMessage("#Dialog.Label" + fadeLabel.GetID, fadeLabel.Label);
                        }
                    }
                    else if (ctrl.GetType() == typeof(GUIListControl))
                    {
                        GUIListControl listControl = ctrl as GUIListControl;
                        if (listControl != null)
                        {
                            isListcontrolDialog = true;
                            // Dialog contents use the facade list type, so remote selections go
                            // through SelectDialogListButton.
                            currentListType = CurrentListType.FacadeList;
                            CurrentDialogList = listControl;
                            if (listControl.Visible)
                                SendListMessage(new MPGUIList { ListType = GUIListType.FacadeList, ListItems = GetDialogList(CurrentDialogList) });
                        }
                    }
                    else if (ctrl.GetType() == typeof(GUIButtonControl))
                    {

                        GUIButtonControl button = ctrl as GUIButtonControl;
                        if (button != null)
                        {
                            if (button.Label != string.Empty)
                            {
                                currentListType = CurrentListType.FacadeList;
                                MPGUIListItem item = new MPGUIListItem { Label = button.Label };
                                list.ListItems.Add(item);
                            }
                        }
                    }
                }
                if (!isListcontrolDialog)
                {
                    if (list.ListItems.Count != 0)
                    {
                        SendListMessage(list);
                    }
                }
            }
        }

        /// <summary>
        /// For button dialogs, it moves focus from the currently focused button to the first button
        /// whose label matches, then optionally injects select. For list dialogs, selectedIndex is
        /// only compared with Count; the item actually chosen is the first whose label equals
        /// selectedText.
        /// </summary>
        private void SelectDialogListButton(int selectedIndex, string selectedText, bool select)
        {
            if (!isListcontrolDialog)
            {
                if (CurrentDialog != null)
                {
                    foreach (var ctrl in CurrentDialog.controlList)
                    {
                        if (ctrl.GetType() == typeof(GUIButtonControl))
                        {
                            GUIButtonControl dbtn = ctrl as GUIButtonControl;
                            if (dbtn != null)
                            {
                                if (dbtn.Label == selectedText)
                                {
                                    GUIButtonControl currbtn = CurrentDialog.GetControl(CurrentDialog.GetFocusControlId()) as GUIButtonControl;
                                    if (currbtn != null)
                                    {
                                        currbtn.Focus = false;
                                    }
                                    dbtn.Focus = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (select)
                    {
                        Action action = new Action(Action.ActionType.ACTION_SELECT_ITEM, 0, 0);
                        GUIGraphicsContext.OnAction(action);
                    }
                }
            }
            else
            {
                if (CurrentDialogList != null)
                {
                    if (selectedIndex <= CurrentDialogList.Count)
                    {
                        CurrentDialogList.Focus = true;
                        CurrentDialogList.SelectedListItemIndex = CurrentDialogList.ListItems.IndexOf(
                            CurrentDialogList.ListItems.Find(s => s.Label == selectedText));
                        if (select)
                        {
                            CurrentDialogList.Focus = true;
                            Action action = new Action(Action.ActionType.ACTION_SELECT_ITEM, 0, 0);
                            GUIGraphicsContext.OnAction(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies only labels; Label2 and folder markers are not sent for dialog lists.
        /// </summary>
        private List<MPGUIListItem> GetDialogList(GUIListControl list)
        {
            List<MPGUIListItem> temp = new List<MPGUIListItem>();
            foreach (var item in list.ListItems)
            {
                MPGUIListItem i = new MPGUIListItem { Label = item.Label };
                temp.Add(i);
            }
            return temp;
        }
        #endregion

 
        #region EQ Stuff

        /// <summary>
        /// Does nothing unless true EQ is enabled. The first sample comes after 500 ms, then one
        /// every Settings_EQspeed milliseconds (70 by default). An existing timer is kept.
        /// </summary>
        private void StartEQTimer()
        {
            if (Settings_UseTrueEQ)
            {
                if (EQTimer == null)
                {
                    EQTimer = new Timer(this.DisplayEQ, null, 500, Settings_EQspeed);
                }
            }
        }

        /// <summary>
        /// Also checks UseTrueEQ; since StartEQTimer creates no timer without it, there is nothing
        /// to stop in that case.
        /// </summary>
        private void StopEQTimer()
        {
            if (Settings_UseTrueEQ)
            {
                if (EQTimer != null)
                {
                    EQTimer.Dispose();
                    EQTimer = null;
                }
            }
        }

        /// <summary>
        /// Written by DisplayEQ just before BassChannelData reads it, so the two must run in that
        /// order on the timer thread.
        /// </summary>
        private int AudioStream = 0;

        /// <summary>
        /// Calls Bass.BASS_ChannelGetData by reflection with the current stream handle, the
        /// EqFftData buffer and the FFT flag, which fills EqFftData. It returns -1 without calling
        /// when Bass.Net.dll is absent from the MediaPortal base folder; DisplayEQ treats any
        /// result of 0 or less as no data.
        /// </summary>
        private int BassChannelData()
        {
            if (File.Exists(Config.GetFolder(Config.Dir.Base) + @"\Bass.Net.dll"))
            {
                return (int)MPD_DynaInvoke.InvokeMethod(Config.GetFolder(Config.Dir.Base) + @"\Bass.Net.dll", "Bass", "BASS_ChannelGetData", new object[] { AudioStream, EqFftData, BassDataFft512 });
            }
            else
            {
                // Library Not Found
                return -1;
            }
        }

        /// <summary>
        /// Runs on the EQ timer thread. Stream handles 0 and -1 are skipped. Each of 70 bars takes
        /// one FFT value and scales it as sqrt(value * 2) * 80, capped at 100. For example, 0.125
        /// gives sqrt(0.25) * 80 = 40, and 0.5 gives 80. Any exception drops that sample silently.
        /// </summary>
        private void DisplayEQ(object state)
        {
            try
            {
                if (g_Player.Playing)
                {
                    AudioStream = g_Player.CurrentAudioStream;
                    if (AudioStream != 0 && AudioStream != -1)
                    {
                        int b = BassChannelData();
                        if (b > 0)
                        {
                            int sensitivity = 80;
                            int UseBarCount = 0;
                            for (int i = 0; i < 70; i++)
                            {
                                float peak = 0;
                                // 1 Channel , Mono
                                peak += EqFftData[UseBarCount++];

                                int percent = (int)(Math.Sqrt(peak * 2) * sensitivity);
                                percent = Math.Min(100, percent);
                                EqArray[i] = (byte)percent;
                                LastEQ[i] = EqArray[i];
                            }
                            SendEqualizerMessage(LastEQ);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Checks run in a fixed order, and the first true flag decides. Playback that reports both
        /// IsTV and IsVideo is therefore sent as TV, and a DVD menu counts as DVD.
        /// </summary>
        private PlaybackType GetPlayType()
        {
            if (g_Player.IsCDA)
                return PlaybackType.CDA;
            if (g_Player.IsDVD || g_Player.IsDVDMenu)
                return PlaybackType.DVD;
            if (g_Player.IsMusic)
                return PlaybackType.Music;
            if (g_Player.IsRadio)
                return PlaybackType.Radio;
            if (g_Player.IsTimeShifting || g_Player.IsTV)
                return PlaybackType.TV;
            if (g_Player.IsTVRecording)
                return PlaybackType.TVRecording;
            if (g_Player.IsVideo)
                return PlaybackType.Video;

            return PlaybackType.None;
        }

        /// <summary>
        /// Reads the whole file with one Read sized to its length. Any failure, such as a missing
        /// file, a bad path or an empty filename, returns null instead of throwing into the
        /// property handler.
        /// </summary>
        private byte[] ReadImageBytesFromFile(string filename)
        {
            try
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, Convert.ToInt32(fs.Length));
                    return buffer;
                }
            }
            catch (Exception )
            { return null; }
        }
        
	    #endregion

        #region MediaPortal Plugin Information
        public string Author() { return "Dev Alpha(Lead Developer), Dev Beta(Developer), Dev Gamma(Developer), Designer Delta(Skin Designer)"; }
        public bool CanEnable() { return true; }
        public bool DefaultEnabled() { return true; }
        public string Description() { return "MPDisplay++ Is A Second GUI For MediaPortal For Multiple External Monitors/Touchscreens, Customizable To Show The Information You Want."; }
        /// <summary>
        /// Returns false with all outputs empty, so MediaPortal is given no home button for this
        /// plugin.
        /// </summary>
        public bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage) { strButtonText = string.Empty; strButtonImage = string.Empty; strButtonImageFocus = string.Empty; strPictureImage = string.Empty; return false; }
        public int GetWindowId() { return 0; }
        public bool HasSetup() { return true; }
        public string PluginName() { return "MPDisplay++"; }
        /// <summary>
        /// Opens the configuration form; this is the setup that HasSetup advertises.
        /// </summary>
        public void ShowPlugin() { new MPDisplayConfig.MPDisplayConfig().Show(); }
        #endregion

        #region MediaPortal Plugin Events

        /// <summary>
        /// StopPlugin runs first so the close and disconnect reach the service before StopServer
        /// stops it.
        /// </summary>
        public void Stop()
        {
            StopPlugin();
            StopServer();
        }

        /// <summary>
        /// The service is started or restarted before StartPlugin connects, so the client connects
        /// to a freshly started service.
        /// </summary>
        public void Start()
        {
            StartServer();
            StartPlugin();
        }
        #endregion
    }
}
