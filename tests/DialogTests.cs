/*
 * Tests the MPDisplayConfig settings dialog end to end. Before each test a fresh MPDisplay++
 * folder is built under CommonApplicationData, holding two skin folders and two language files; a
 * test may then seed GUISettings.xml through MPD_Xml. It then builds the form, finds controls by
 * name, and checks what they show or what the file holds afterwards. Every test uses that one
 * folder on disk, so the assembly attribute turns off parallel test runs. Checkbox clicks go
 * through Control.OnClick by reflection, and message boxes raised in the constructor are closed by
 * a timer on the same thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MPDisplayUtils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPDisplay.Tests
{
    /// <summary>
    /// Drives the settings dialog through its controls, with a GUISettings.xml, Skin and Language
    /// tree written into the ProgramData folder and removed after each test.
    /// </summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// The fixed location the dialog reads from and the tests write into and delete, so running
        /// tests wipes any real settings kept there.
        /// </summary>
        public static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MPDisplay++");
        public static readonly string SettingsFile = Path.Combine(Folder, "GUISettings.xml");

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a freshly prepared
        /// folder and Dispose removes it afterwards.
        /// </summary>
        public DialogTests()
        {
            PrepareFolder();
        }

        public void Dispose()
        {
            RemoveFolder();
        }

        /// <summary>
        /// Removes the folder first so that leftovers of a failed run cannot leak in. No
        /// GUISettings.xml is written here, so controls show the dialog's defaults unless a test
        /// calls WriteSettings.
        /// </summary>
        internal static void PrepareFolder()
        {
            RemoveFolder();
            Directory.CreateDirectory(Path.Combine(Folder, "Skin", "MPDisplay2"));
            Directory.CreateDirectory(Path.Combine(Folder, "Skin", "Dark"));
            Directory.CreateDirectory(Path.Combine(Folder, "Language"));
            WriteLanguage("en", "English");
            WriteLanguage("de", "Deutsch");
        }

        internal static void RemoveFolder()
        {
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Writes Language_&lt;code&gt;.xml with only Language/LongName. The dialog lists the long
        /// name, and it stores the file name without extension, e.g. Language_de.
        /// </summary>
        private static void WriteLanguage(string code, string longName)
        {
            using (var xml = new MPD_Xml(Path.Combine(Folder, "Language", "Language_" + code + ".xml")))
                xml.SetValue("Language", "LongName", longName);
        }

        /// <summary>
        /// Takes a flat list of section, key, value triples: ("Connection", "Port", "5555") sets
        /// one value. A length that is not a multiple of three throws IndexOutOfRangeException.
        /// MPD_Xml writes only when disposed (XmlTests checks that the file is absent before that),
        /// so the using block is what puts the file on disk.
        /// </summary>
        internal static void WriteSettings(params string[] sectionKeyValues)
        {
            using (var xml = new MPD_Xml(SettingsFile))
                for (int i = 0; i < sectionKeyValues.Length; i += 3)
                    xml.SetValue(sectionKeyValues[i], sectionKeyValues[i + 1], sectionKeyValues[i + 2]);
        }

        /// <summary>
        /// Searches nested containers too. Single throws if the name is missing or appears twice,
        /// so a renamed control fails the test here, and the cast throws if the control has another
        /// type.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// A null default makes an absent key read as null, which no expected string equals.
        /// </summary>
        private static string Read(string section, string key)
        {
            using (var xml = new MPD_Xml(SettingsFile))
                return xml.GetValueAsString(section, key, null);
        }

        /// <summary>A user's click, which a CheckBox does not offer as PerformClick.</summary>
        private static void Click(Control control)
        {
            // MethodInfo.Invoke dispatches virtually, so on a CheckBox this runs the CheckBox
            // override, which toggles Checked when AutoCheck is set and raises Click.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Assumes at least one screen and that the dialog lists this screen at index 0.
        /// </summary>
        private static Screen Screen0 { get { return Screen.AllScreens[0]; } }

        [Fact]
        public void OpenFillsEveryControlFromTheSettingsFileAndListsTheChoices()
        {
            // Each seeded value differs from the dialog's default, so a control showing it proves
            // that the control was read from the file. Keys left out, such as ScreenSaverTimeout,
            // BrightnessDay and EnableTextScrolling, must show the defaults 30, 100 and false.
            WriteSettings("ScreenSettings", "Display", Screen0.DeviceName,
                "GlobalSkinSettings", "Skin", "Dark", "GlobalSkinSettings", "Language", "Language_de",
                "GlobalSkinSettings", "TextScrollSpeed", "40", "GlobalSkinSettings", "HideCursor", "True",
                "MPDisplaySettings", "Priority", "Highest", "MPDisplaySettings", "BrightnessNight", "20",
                "MPDisplaySettings", "ForcedStart", "True",
                "Connection", "IPAddress", "10.1.2.3", "Connection", "Port", "5555",
                "Connection", "MPDisplayIsLocal", "True", "Connection", "Name", "Kitchen");

            using (var form = new MPDisplayConfig.MPDisplayConfig())
            {
                var displays = Find<ComboBox>(form, "comboSettingsDisplay");
                Assert.Equal(Screen.AllScreens.Length, displays.Items.Count);
                Assert.Equal(0, displays.SelectedIndex);
                var priorities = Find<ComboBox>(form, "comboSettingPrio");
                // Both sides are sorted, so only the set of names is checked against
                // ThreadPriority, not the order of the items.
                Assert.Equal(Enum.GetNames(typeof(System.Threading.ThreadPriority)).OrderBy(n => n), priorities.Items.Cast<string>().OrderBy(n => n));
                Assert.Equal("Highest", priorities.Text);
                // Mono returns the skin folders with a leading separator after the code's Substring.
                Assert.Equal(new[] { "Dark", "MPDisplay2" }, Find<ComboBox>(form, "comboBox1").Items.Cast<string>().Select(s => s.TrimStart('/')).OrderBy(s => s));
                Assert.Equal("Dark", Find<ComboBox>(form, "comboBox1").Text);
                var languages = Find<ComboBox>(form, "cmbx_MS_Language");
                // Items are compared through ToString because the dialog lists languages by
                // LongName, while the file holds Language_de.
                Assert.Equal(new[] { "Deutsch", "English" }, languages.Items.Cast<object>().Select(i => i.ToString()).OrderBy(s => s));
                Assert.Equal("Deutsch", languages.Text);
                Assert.Equal(40, Find<NumericUpDown>(form, "LMS_TextScrollSpeed").Value);
                Assert.Equal(30, Find<NumericUpDown>(form, "LMS_ScreenSaverTimeout").Value);
                Assert.True(Find<CheckBox>(form, "LMS_HideMouseCursor").Checked);
                Assert.False(Find<CheckBox>(form, "LMS_EnableTextScrolling").Checked);
                Assert.Equal(20, Find<NumericUpDown>(form, "SBValue_Night").Value);
                Assert.Equal(100, Find<NumericUpDown>(form, "SBValue_Day").Value);
                Assert.True(Find<CheckBox>(form, "checkBoxAdvancedForceStartup").Checked);
                Assert.Equal("10.1.2.3", Find<TextBox>(form, "txtbx_PS_IPAddress").Text);
                Assert.Equal(5555, Find<NumericUpDown>(form, "txtbx_PS_PortNumber").Value);
                Assert.True(Find<CheckBox>(form, "chkbx_IsLocalInstall").Checked);
                Assert.Equal("Kitchen", Find<TextBox>(form, "textBox_ConnectName").Text);
            }
        }

        [Fact]
        public void SaveWritesEveryControlBackAndCancelWritesNothing()
        {
            WriteSettings("Connection", "Port", "5555");
            var form = new MPDisplayConfig.MPDisplayConfig();
            form.Show();
            Find<NumericUpDown>(form, "txtbx_PS_PortNumber").Value = 6000;
            Find<TextBox>(form, "textBox_ConnectName").Text = "Den";
            Find<CheckBox>(form, "LMS_EnableScreenSaver").Checked = true;
            Find<NumericUpDown>(form, "SBValue_Video").Value = 45;
            var languages = Find<ComboBox>(form, "cmbx_MS_Language");
            languages.SelectedItem = languages.Items.Cast<object>().Single(i => i.ToString() == "Deutsch");
            Find<Button>(form, "button_Main_Save").PerformClick();

            Assert.True(form.IsDisposed);
            Assert.Equal("6000", Read("Connection", "Port"));
            Assert.Equal("Den", Read("Connection", "Name"));
            Assert.Equal("127.0.0.1", Read("Connection", "IPAddress"));
            Assert.Equal("True", Read("GlobalSkinSettings", "EnableScreenSaver"));
            Assert.Equal("45", Read("MPDisplaySettings", "BrightnessVideo"));
            Assert.Equal("15", Read("GlobalSkinSettings", "WindowTimeout"));
            Assert.Equal("Language_de", Read("GlobalSkinSettings", "Language"));
            Assert.Equal("False", Read("ScreenSettings", "CustomResolution"));

            // Takes the saved bytes, changes the port on a second dialog and cancels. The file
            // must stay byte for byte the same, so Cancel neither writes nor saves again.
            byte[] saved = File.ReadAllBytes(SettingsFile);
            form = new MPDisplayConfig.MPDisplayConfig();
            form.Show();
            Find<NumericUpDown>(form, "txtbx_PS_PortNumber").Value = 7000;
            Find<Button>(form, "button_Main_Cancel").PerformClick();
            Assert.True(form.IsDisposed);
            Assert.Equal(saved, File.ReadAllBytes(SettingsFile));
        }

        /// <summary>
        /// Reduces the screen size by its greatest common divisor (Euclid's algorithm). For
        /// 1920x1080: 1920%1080=840, 1080%840=240, 840%240=120, 240%120=0, so a=120 and the result
        /// is "16:9"; 1280x1024 gives a=256 and "5:4".
        /// </summary>
        private static string AspectOf(Screen screen)
        {
            int a = screen.Bounds.Width, b = screen.Bounds.Height;
            while (b != 0) { int t = a % b; a = b; b = t; }
            return screen.Bounds.Width / a + ":" + screen.Bounds.Height / a;
        }

        [Fact]
        public void AutomaticAndCustomActAsOneChoiceAndAutomaticShowsTheScreen()
        {
            // Only Display is seeded and CustomResolution is not, so the dialog opens in automatic
            // mode with the size fields disabled.
            WriteSettings("ScreenSettings", "Display", Screen0.DeviceName);
            using (var form = new MPDisplayConfig.MPDisplayConfig())
            {
                form.Show();
                var automatic = Find<CheckBox>(form, "checkBoxSettingsAutoRes");
                var custom = Find<CheckBox>(form, "checkBoxSettingsCustomRes");
                var width = Find<TextBox>(form, "textBoxScreenWidth");
                Assert.True(automatic.Checked);
                Assert.False(custom.Checked);
                Assert.False(width.Enabled);
                Assert.Equal("ScreenSize: " + Screen0.Bounds.Width + "x" + Screen0.Bounds.Height, Find<Label>(form, "label_AutoRes1").Text);
                Assert.Equal("ScreenLocation: X=" + Screen0.Bounds.X + ", Y=" + Screen0.Bounds.Y, Find<Label>(form, "label_AutoRes2").Text);
                Assert.Equal("Aspect Ratio: " + AspectOf(Screen0), Find<Label>(form, "label_AutoRes3").Text);
                Assert.Equal("IsPrimary: " + Screen0.Primary, Find<Label>(form, "label_AutoRes4").Text);

                // Checking one box clears the other and swaps which controls are enabled and
                // shown, so the two boxes act as one choice rather than two independent flags.
                Click(custom);
                Assert.True(custom.Checked);
                Assert.False(automatic.Checked);
                Assert.True(width.Enabled);
                Assert.True(Find<ComboBox>(form, "cmbx_Aspect").Enabled);
                Assert.False(Find<Label>(form, "label_AutoRes1").Visible);

                Click(automatic);
                Assert.True(automatic.Checked);
                Assert.False(custom.Checked);
                Assert.False(width.Enabled);
                Assert.True(Find<Label>(form, "label_AutoRes1").Visible);
            }
        }

        [Fact]
        public void ChoosingADisplayResetsSizeOffsetsAndAspectToThatScreen()
        {
            // A custom size, offsets and aspect are seeded under another display name, so the
            // values shown first come from the file and not from a screen.
            WriteSettings("ScreenSettings", "Display", @"\\.\DISPLAY9", "ScreenSettings", "CustomResolution", "True",
                "ScreenSettings", "ScreenWidth", "800", "ScreenSettings", "ScreenHeight", "450",
                "ScreenSettings", "ScreenOffSetX", "5", "ScreenSettings", "ScreenOffSetY", "7", "ScreenSettings", "ScreenAspect", "16:9");
            using (var form = new MPDisplayConfig.MPDisplayConfig())
            {
                Assert.Equal("800", Find<TextBox>(form, "textBoxScreenWidth").Text);
                Assert.Equal("16:9", Find<ComboBox>(form, "cmbx_Aspect").SelectedItem);

                // Setting SelectedIndex in code raises the same change handler as a user's choice.
                // That handler replaces size, offsets and aspect with screen 0's values but leaves
                // custom resolution checked.
                Find<ComboBox>(form, "comboSettingsDisplay").SelectedIndex = 0;

                Assert.Equal(Screen0.Bounds.Width.ToString(), Find<TextBox>(form, "textBoxScreenWidth").Text);
                Assert.Equal(Screen0.Bounds.Height.ToString(), Find<TextBox>(form, "textBoxScreenHeight").Text);
                Assert.Equal("0", Find<TextBox>(form, "textBoxScreenOffX").Text);
                Assert.Equal("0", Find<TextBox>(form, "textBoxScreenOffY").Text);
                // The aspect box lists only 4:3 and 16:9; another screen aspect leaves it unselected.
                var aspects = Find<ComboBox>(form, "cmbx_Aspect");
                Assert.Equal(aspects.Items.Contains(AspectOf(Screen0)) ? AspectOf(Screen0) : null, aspects.SelectedItem);
                Assert.True(Find<CheckBox>(form, "checkBoxSettingsCustomRes").Checked);
            }
        }

        /// <summary>
        /// Opens the dialog while a timer on the same thread closes each message box that its
        /// constructor shows, and returns their texts.
        /// </summary>
        private static List<string> OpenAndCloseMessageBoxes(out MPDisplayConfig.MPDisplayConfig form)
        {
            // MessageBox.Show runs its own modal message loop on this thread, and a Windows Forms
            // Timer ticks through that loop, so the timer fires while the constructor is blocked
            // inside Show. The type name MessageBoxForm and the field msgbox_text are private
            // parts of the Windows Forms implementation in use.
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // The matches are copied with ToList before closing, because closing a form
                    // changes Application.OpenForms during the enumeration.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        texts.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                // Disposing the timer when the using block ends stops it, so it cannot close boxes
                // shown later.
                form = new MPDisplayConfig.MPDisplayConfig();
            }
            return texts;
        }

        [Fact]
        public void MissingSkinOrLanguageFoldersOrFilesAreToldAndTheDialogStillOpens()
        {
            // Without the folder, the dialog finds neither Skin nor Language and shows exactly two
            // boxes, in that order. With no settings file, the port falls back to its default of
            // 44444.
            RemoveFolder();
            MPDisplayConfig.MPDisplayConfig form;
            var texts = OpenAndCloseMessageBoxes(out form);
            Assert.Equal(2, texts.Count);
            Assert.StartsWith("Skin Error: No Skin Folders Found", texts[0]);
            Assert.StartsWith("Skin Error: No Language Folder Found", texts[1]);
            Assert.Empty(Find<ComboBox>(form, "comboBox1").Items);
            Assert.Equal(44444, Find<NumericUpDown>(form, "txtbx_PS_PortNumber").Value);
            form.Dispose();

            // This time the Language folder exists but holds no files, and Skin holds one folder,
            // so only the language-file box appears and the skin list has one entry.
            Directory.CreateDirectory(Path.Combine(Folder, "Skin", "MPDisplay2"));
            Directory.CreateDirectory(Path.Combine(Folder, "Language"));
            texts = OpenAndCloseMessageBoxes(out form);
            Assert.StartsWith("Skin Error: No Language Files Found", Assert.Single(texts));
            Assert.Empty(Find<ComboBox>(form, "cmbx_MS_Language").Items);
            Assert.Single(Find<ComboBox>(form, "comboBox1").Items);
            form.Dispose();
        }
    }
}
