/*
 * Each fact wraps a PluginRun in using, so its Dispose resets the player, static events and
 * settings between tests. Tests either change MediaPortal state (properties, windows, routed
 * dialogs, player, actions) and read what the plugin sent with Service.Next or Drain, or send
 * display messages and then check MediaPortal state. Next waits for the next message of a type,
 * optionally matching a filter. Drain collects what is pending, which is why many tests drain
 * first to drop startup traffic. Asynchronous effects are awaited through Within or
 * BlockingCollection.TryTake, both with 5000 ms timeouts.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MPDisplayAPI;
using MPPlugin;
using Xunit;
using Action = MediaPortal.GUI.Library.Action;
using static MPDisplay.Tests.PluginRun;

namespace MPDisplay.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// The handler is never removed here; PluginRun.Dispose clears the static delegate fields,
        /// so the next test starts without it.
        /// </summary>
        private static BlockingCollection<int> ActionsRaised()
        {
            var actions = new BlockingCollection<int>();
            GUIGraphicsContext.OnNewAction += action => actions.Add((int)action.wID);
            return actions;
        }

        private static bool Within(System.Func<bool> condition)
        {
            // Returns false when the condition stays false for 5000 ms, which then fails the
            // surrounding Assert.True.
            return SpinWait.SpinUntil(condition, 5000);
        }

        [Fact]
        public void StartStartsTheServiceConnectsStartsTheLocalDisplayAndSendsTheWindow()
        {
            string marker = Path.Combine(Path.GetTempPath(), "mpd-local-display.started");
            string display = Path.Combine(Path.GetTempPath(), "mpd-local-display.sh");
            File.Delete(marker);
            // The script only creates the marker file, so the marker appearing proves the plugin
            // launched the configured local display; sh and chmod must exist on the host.
            File.WriteAllText(display, "#!/bin/sh\ntouch " + marker + "\n");
            Process.Start("chmod", "+x " + display).WaitForExit();
            using (var run = new PluginRun("MPDisplayIsLocal", "True", "MPDisplayLocalPath", display))
            {
                Assert.Equal(ServiceControllerStatus.Running, MPDPlugin.MPDisplayService.Status);
                // Startup order: the "MPDisplayPlugin" string comes first, then window 0, then the
                // menu list.
                Assert.Equal("MPDisplayPlugin", run.Service.Next<string>());
                Assert.Equal(0, run.Service.Next<MPMultiMessage>().WindowMessage.Window.WindowId);
                Assert.Equal(new[] { "Music", "Videos" }, Labels(run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.MenuList)));
                Assert.True(Within(() => File.Exists(marker)));
            }
        }

        [Fact]
        public void StopTellsTheDisplayToCloseDisconnectsAndStopsTheService()
        {
            using (var run = new PluginRun())
            {
                // Stop is called directly here and again by Dispose.
                run.Plugin.Stop();
                // The close request travels as an MPAction multi-message, so other messages are
                // skipped until one with that MsgType arrives.
                Assert.Equal(MPDisplayAction.Close, run.Service.Next<MPMultiMessage>(m => m.MsgType == MultiMessageType.MPAction).MPDAction);
                Assert.True(run.Service.ClientClosed());
                Assert.Equal(ServiceControllerStatus.Stopped, MPDPlugin.MPDisplayService.Status);
            }
        }

        [Fact]
        public void ADisplayConnectingRegistersItsWatchListOnceAndGetsTheCurrentValues()
        {
            using (var run = new PluginRun())
            {
                GUIPropertyManager.SetProperty("#title", "Song");
                GUIPropertyManager.SetProperty("#thumb", "/covers/a.png");
                GUIPropertyManager.SetProperty("#percentage", "40");
                GUIPropertyManager.SetProperty("#artist", "Band");
                // Drops the property changes and startup messages, so only the reply to the watch
                // list is inspected.
                run.Service.Drain();
                run.Service.Send(new MPDisplayUser
                {
                    PropertyWatch = { Property(PropertyType.Label, "#title"), Property(PropertyType.Label, "#title"), Property(PropertyType.Image, "#thumb"),
                        Property(PropertyType.Percent, "#percentage"), Property(PropertyType.MergeProperty, "#nowplaying", "#artist,#album") }
                });
                var sent = run.Service.Drain();
                // The reply holds #title once despite the duplicate watch, no #percentage, and the
                // merge source #artist under its own tag.
                Assert.Equal(new[] { "#title=Song", "#thumb=/covers/a.png", "#artist=Band" }, Properties(sent));
                Assert.Equal(0, sent.OfType<MPMultiMessage>().Single().WindowMessage.Window.WindowId);
                // The reply also re-sends the current window 0 and ends with its menu list.
                Assert.Equal(new[] { "Music", "Videos" }, Labels(sent.OfType<MPGUIList>().Last()));
            }
        }

        [Fact]
        public void WatchedPropertyChangesAreSent()
        {
            using (var run = new PluginRun())
            {
                run.Watch(Property(PropertyType.Label, "#title"), Property(PropertyType.Image, "#thumb"), Property(PropertyType.MergeProperty, "#nowplaying", "#artist,#album"));
                GUIPropertyManager.SetProperty("#title", "Song");
                GUIPropertyManager.SetProperty("#thumb", "/covers/a.png");
                // #album feeds the #nowplaying merge, so it arrives as "#nowplaying=Best of"; the
                // unwatched #other is dropped.
                GUIPropertyManager.SetProperty("#album", "Best of");
                GUIPropertyManager.SetProperty("#other", "x");
                // On home window 0, #highlightedbutton comes out as "#hoverthumb=Videos".
                GUIPropertyManager.SetProperty("#highlightedbutton", "Videos");
                var sent = run.Service.Drain();
                Assert.Equal(new[] { "#title=Song", "#thumb=/covers/a.png", "#nowplaying=Best of", "#hoverthumb=Videos" }, Properties(sent));
                // Without NetworkSupport, the thumb goes out as a path with no image bytes.
                Assert.DoesNotContain(sent.OfType<MPProperty>(), p => p.IsImage);

                GUIWindowManager.ActivateWindow(6);
                GUIPropertyManager.SetProperty("#highlightedbutton", "Clips");
                // After switching to window 6, the same property change yields no property
                // message.
                Assert.Empty(run.Service.Drain().OfType<MPProperty>());
            }
        }

        [Fact]
        public void PercentsImageBytesAndMergesFollowTheirRules()
        {
            string image = Path.GetTempFileName();
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            using (var run = new PluginRun("NetworkSupport", "True"))
            {
                run.Watch(Property(PropertyType.Percent, "#percentage"), Property(PropertyType.Image, "#thumb"), Property(PropertyType.MergeProperty, "#single", "#year"));
                // Five writes give three sends, 41, 42 and 43 in order; "43,5" still becomes 43,
                // and no message carries an empty percentage.
                foreach (string percent in new[] { "41.2", "41.9", "42.0", "", "43,5" })
                    GUIPropertyManager.SetProperty("#percentage", percent);
                GUIPropertyManager.SetProperty("#thumb", image);
                GUIPropertyManager.SetProperty("#year", "1999");
                var sent = run.Service.Drain().OfType<MPProperty>().ToList();
                // #year, the only source of the #single merge, produces no message here.
                Assert.Equal(new[] { "#percentage=41", "#percentage=42", "#percentage=43", "#thumb=", "#thumb=" + image }, Properties(sent));
                // With NetworkSupport on, the thumb arrives twice: first as IsImage with an empty
                // value and the file's bytes {1,2,3}, then as the path.
                Assert.True(sent[3].IsImage);
                Assert.Equal(new byte[] { 1, 2, 3 }, sent[3].Image);
            }
        }

        [Fact]
        public void WindowChangesSendTheWindowAndItsList()
        {
            using (var run = new PluginRun())
            {
                run.Service.Drain();
                GUIWindowManager.ActivateWindow(6);
                Assert.Equal(6, run.Service.Next<MPMultiMessage>().WindowMessage.Window.WindowId);
                // A window change sends the window, then a Clear list, then the facade.
                Assert.Equal(GUIListType.Clear, run.Service.Next<MPGUIList>().ListType);
                var facade = run.Service.Next<MPGUIList>();
                Assert.Equal(GUIListType.FacadeList, facade.ListType);
                // Folder items come wrapped in brackets, so "Clips" becomes "[Clips]"; Label2 of
                // a.avi is kept.
                Assert.Equal(new[] { "[Clips]", "a.avi", "b.avi" }, Labels(facade));
                Assert.Equal("1:00", facade.ListItems[1].Label2);

                GUIWindowManager.ActivateWindow(0);
                Assert.Equal(0, run.Service.Next<MPMultiMessage>().WindowMessage.Window.WindowId);
                // Filtered because other lists can come before the menu on the way back to window
                // 0.
                Assert.Equal(new[] { "Music", "Videos" }, Labels(run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.MenuList)));
            }
        }

        [Fact]
        public void FacadeIsResentOnlyWhenItChangesAndButtonGroupsListOnlyEnabledButtonsOnce()
        {
            using (var run = new PluginRun())
            {
                GUIWindowManager.ActivateWindow(6);
                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.FacadeList);
                // An idle Drain(1200) holds no list, so an unchanged facade is not sent again;
                // adding c.avi makes it 4 items and it is resent.
                Assert.Empty(run.Service.Drain(1200).OfType<MPGUIList>());
                run.Facade.Add(new GUIListItem { Label = "c.avi" });
                Assert.Equal(4, run.Service.Next<MPGUIList>().ListItems.Count);

                // Focusing the View button (GetID 2) switches to the button group, listing only
                // enabled buttons once.
                Focus(6, 2);
                var buttons = run.Service.Next<MPGUIList>();
                Assert.Equal(GUIListType.ButtonList, buttons.ListType);
                Assert.Equal(new[] { "View", "Shuffle" }, Labels(buttons));
                Assert.Empty(run.Service.Drain(1200).OfType<MPGUIList>());

                // Focusing the label (GetID 7), which is neither list nor button, sends a Clear
                // list.
                Focus(6, 7);
                Assert.Equal(GUIListType.Clear, run.Service.Next<MPGUIList>().ListType);
            }
        }

        [Fact]
        public void ARoutedDialogIsSentWithItsLabelsListAndFocusedItemAndClosingSendsTheWindowAgain()
        {
            using (var run = new PluginRun())
            {
                run.Service.Drain();
                GUIWindowManager.RouteToWindow(2002);
                // Routing takes effect only when Process runs, so each route or unroute below is
                // followed by Process.
                GUIWindowManager.Process();
                var sent = run.Service.Drain();
                Assert.Equal(2002, sent.OfType<MPMultiMessage>().Single().WindowMessage.Dialog.DialogId);
                // The label's GetID 4 names the property "#Dialog.Label4"; the list's selected
                // index 1 gives "Two".
                Assert.Equal(new[] { "#Dialog.Label4=Choose", "#Dialog.SelectedListItem=Two" }, Properties(sent));
                Assert.Equal(new[] { "One", "Two" }, Labels(sent.OfType<MPGUIList>().Single()));

                GUIWindowManager.UnRoute();
                GUIWindowManager.Process();
                sent = run.Service.Drain();
                // Closing the dialog sends DialogId -1 first, then window 0 again.
                Assert.Equal(-1, ((MPMultiMessage)sent[0]).WindowMessage.Dialog.DialogId);
                Assert.Equal(0, ((MPMultiMessage)sent[1]).WindowMessage.Window.WindowId);

                GUIWindowManager.RouteToWindow(2003);
                GUIWindowManager.Process();
                sent = run.Service.Drain();
                Assert.Equal(new[] { "#Dialog.Label1=Delete?", "#Dialog.SelectedListItem=Yes" }, Properties(sent));
                // A dialog with buttons and no list sends its buttons as the list.
                Assert.Equal(new[] { "Yes", "No" }, Labels(sent.OfType<MPGUIList>().Single()));
            }
        }

        [Fact]
        public void DisplayCommandsBecomeActionsWindowsAndListFocus()
        {
            using (var run = new PluginRun())
            {
                var actions = ActionsRaised();
                int action;
                run.Display(MPMessageType.Action, 9);
                Assert.True(actions.TryTake(out action, 5000));
                // An Action message is raised in MediaPortal as a new action with the same id, 9.
                Assert.Equal(9, action);

                run.Display(MPMessageType.Window, 6);
                // The plugin activates window 6 and sends it; waiting for the facade below makes
                // sure the list exists before ListFocus targets it.
                Assert.Equal(6, run.Service.Next<MPMultiMessage>(m => m.WindowMessage?.Window?.WindowId == 6).WindowMessage.Window.WindowId);
                Assert.Equal(6, GUIWindowManager.ActiveWindow);
                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.FacadeList);
                run.Display(MPMessageType.ListFocus, 2, "b.avi");
                // ListFocus with index 2 and "b.avi" moves the facade selection to 2 without
                // raising an action.
                Assert.True(Within(() => run.Facade.SelectedListItemIndex == 2));
            }
        }

        [Fact]
        public void ListSelectReachesTheMenuFacadeButtonGroupAndDialogs()
        {
            using (var run = new PluginRun())
            {
                var actions = ActionsRaised();
                int action;
                run.Display(MPMessageType.ListSelect, 1, "Videos");
                // Selecting "Videos" in the menu opens window 6, the PluginID of that entry.
                Assert.True(Within(() => GUIWindowManager.ActiveWindow == 6));

                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.FacadeList);
                run.Display(MPMessageType.ListSelect, 1, "a.avi");
                Assert.True(actions.TryTake(out action, 5000));
                // Selecting "a.avi" raises ACTION_SELECT_ITEM and sets the facade selection to its
                // index, 1.
                Assert.Equal((int)Action.ActionType.ACTION_SELECT_ITEM, action);
                Assert.Equal(1, run.Facade.SelectedListItemIndex);

                Focus(6, 2);
                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.ButtonList);
                run.Display(MPMessageType.ListSelect, 1, "Shuffle");
                Assert.True(actions.TryTake(out action, 5000));
                // Only the third button, Shuffle, ends up both focused and selected.
                Assert.Equal(new[] { false, false, true }, run.Buttons.Children.Select(b => b.Focus && b.Selected));

                GUIWindowManager.RouteToWindow(2003);
                GUIWindowManager.Process();
                // The dialog's buttons arrive as a FacadeList, so waiting for it ensures the
                // plugin knows them before the select.
                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.FacadeList);
                run.Display(MPMessageType.ListSelect, 1, "No");
                Assert.True(actions.TryTake(out action, 5000));
                // controlList starts with the fade label, so focus moves to the third control, the
                // No button.
                Assert.Equal(new[] { false, false, true }, GUIWindowManager.GetWindow(2003).controlList.Select(c => c.Focus));

                GUIWindowManager.UnRoute();
                GUIWindowManager.Process();
                GUIWindowManager.RouteToWindow(2002);
                GUIWindowManager.Process();
                // Filtered on "One" so that a facade list from window 6 is not mistaken for the
                // dialog's list.
                run.Service.Next<MPGUIList>(l => l.ListType == GUIListType.FacadeList && Labels(l)[0] == "One");
                run.Display(MPMessageType.ListSelect, 0, "One");
                Assert.True(actions.TryTake(out action, 5000));
                Assert.Equal(0, run.DialogList.SelectedListItemIndex);
            }
        }

        [Fact]
        public void PlaybackAndMediaPortalActionsAreSentButAction2000()
        {
            using (var run = new PluginRun())
            {
                run.Service.Drain();
                GUIGraphicsContext.IsFullScreenVideo = true;
                g_Player.Play(g_Player.MediaType.Video, "movie.mkv");
                g_Player.Change();
                g_Player.Stop();
                GUIGraphicsContext.IsFullScreenVideo = false;
                g_Player.Play(g_Player.MediaType.Music, "song.mp3");
                g_Player.End();
                GUIGraphicsContext.OnAction(new Action((Action.ActionType)9, 0, 0));
                GUIGraphicsContext.OnAction(new Action((Action.ActionType)2000, 0, 0));
                var sent = run.Service.Drain().OfType<MPMultiMessage>().ToList();
                // Five Player messages: fullscreen video on Play and Change, None after Stop,
                // non-fullscreen music on Play, None after End.
                Assert.Equal(new[] { "Video True", "Video True", "None False", "Music False", "None False" },
                    sent.Where(m => m.MsgType == MultiMessageType.Player).Select(m => m.PlayerMessage.playType + " " + m.PlayerMessage.IsFullscreen));
                // Of the two MediaPortal actions raised, only 9 is forwarded; 2000 is not sent.
                Assert.Equal(new[] { 9 }, sent.Where(m => m.MsgType == MultiMessageType.MediaPortalAction).Select(m => m.ActionMessage));
            }
        }

        [Fact]
        public void SetupNamesThePluginAndOpensTheSettingsDialog()
        {
            // No PluginRun here: only the settings folder is prepared, and the plugin is never
            // started.
            DialogTests.PrepareFolder();
            var plugin = new MPDPlugin();
            Assert.Equal("MPDisplay++", plugin.PluginName());
            Assert.StartsWith("Dev Alpha", plugin.Author());
            Assert.StartsWith("MPDisplay++ Is A Second GUI", plugin.Description());
            Assert.True(plugin.HasSetup());
            plugin.ShowPlugin();
            // ShowPlugin leaves exactly one MPDisplayConfig form open and visible; the test closes
            // it.
            var form = Application.OpenForms.OfType<MPDisplayConfig.MPDisplayConfig>().Single();
            Assert.True(form.Visible);
            form.Close();
            DialogTests.RemoveFolder();
        }

        /// <summary>
        /// The bar levels the plugin computes from the audio stand-in's spectrum for one call.
        /// </summary>
        private static int[] LevelsOfCall(int call)
        {
            // Of 1280 bars, only the first 70 are non-zero: min(100, (int)(sqrt(2 * (1 + sin((call
            // + i) * 0.3)) / (2 + 0.1 * i)) * 80)). For call 1, bar 0: sin(0.3) ≈ 0.2955, 1.2955 /
            // 2 * 2 = 1.2955, sqrt ≈ 1.138, so 91.
            return Enumerable.Range(0, 1280).Select(i => i < 70 ? System.Math.Min(100, (int)(System.Math.Sqrt((float)((1 + System.Math.Sin((call + i) * 0.3)) / (2 + i * 0.1)) * 2) * 80)) : 0).ToArray();
        }

        [Fact]
        public void WithTrueEQMusicSendsTheLevelsOfTheAudioLibrarysSpectrumUntilItStops()
        {
            using (var run = new PluginRun("UseTrueEQ", "True", "EQUpdateSpeed(ms)", "50"))
            {
                g_Player.Play(g_Player.MediaType.Music, "song.mp3");
                int[] levels = run.Service.Next<MPMultiMessage>(m => m.MsgType == MultiMessageType.Equalizer).EQData;
                // How many spectrum reads happen before the first Equalizer message is not fixed,
                // so any call from 1 to 10000 is accepted.
                Assert.Contains(Enumerable.Range(1, 10000), call => LevelsOfCall(call).SequenceEqual(levels));
                g_Player.Stop();
                // The first Drain discards messages already in flight at Stop; the second must
                // hold no Equalizer data.
                run.Service.Drain();
                Assert.DoesNotContain(run.Service.Drain().OfType<MPMultiMessage>(), m => m.MsgType == MultiMessageType.Equalizer);
            }
        }

        [Fact]
        public void WhileTVPlaysAWindowChangeUpdatesTheTVPluginsProgress()
        {
            var console = System.Console.Out;
            var output = new StringWriter();
            // Console output is captured because the asserted text is written to the console; the
            // finally block puts the original writer back.
            System.Console.SetOut(output);
            // Both lists are filled so that the plugin treats the TV plugin as enabled and loaded.
            PluginManager.EnabledPlugins.Add("TvPlugin.dll");
            PluginManager.LoadedPluginNames.Add("TV");
            try
            {
                using (var run = new PluginRun())
                {
                    GUIWindowManager.ActivateWindow(6);
                    // Without TV playback, a window change writes nothing.
                    Assert.Equal("", output.ToString());
                    g_Player.Play(g_Player.MediaType.TV, "channel 1");
                    GUIWindowManager.ActivateWindow(0);
                    // With TV playing, the change back to window 0 writes the
                    // TVHome.UpdateProgressPercentageBar line.
                    Assert.Equal("TVHome.UpdateProgressPercentageBar called", output.ToString().Trim());
                }
            }
            finally
            {
                System.Console.SetOut(console);
            }
        }
    }
}
