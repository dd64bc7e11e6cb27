/*
 * Edits the settings in GUISettings.xml under the common application data folder through a Windows
 * Forms dialog. The constructor builds the controls, lists the attached screens and the thread
 * priority names, then loads the stored values into the controls. Save writes every control back
 * and closes the form; Cancel closes without writing. CurrentDisplay and CustomResolution are
 * shared by the loader, the display combo handler and the two resolution check boxes, which act as
 * a mutually exclusive pair. The display list has to be filled before loading, because the stored
 * device name is looked up among the combo items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO.Pipes;
using System.Threading;
using MPDisplayUtils;

namespace MPDisplayConfig
{
    public class MPDisplayConfig : Form
    {
        //MPDisplay Settings
        ///////////////////
        private Container components = null;
        private string localFolder = string.Empty;
        /// <summary>
        /// Root for every path the form builds by plain concatenation (GUISettings.xml, Skin\ and
        /// Language\), so the trailing backslash is required.
        /// </summary>
        private string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\MPDisplay++\";
        private GroupBox groupSettingsGUI;
        private Label label11;
        private ComboBox cmbx_MS_Language;
        private GroupBox groupBox8;
        private CheckBox LMS_EnableControlAnimations;
        private CheckBox LMS_EnableWindowAnimations;
        private GroupBox groupBox7;
        private Label label5;
        private NumericUpDown LMS_WindowTimeout;
        private CheckBox LMS_HideMouseCursor;
        private GroupBox groupBox6;
        private CheckBox LMS_EnableScreenSaver;
        private Label labelSettingsSStimeout;
        private NumericUpDown LMS_ScreenSaverTimeout;
        private GroupBox groupBox5;
        private CheckBox LMS_EnableTextScrolling;
        private Label label7;
        private NumericUpDown LMS_TextScrollDelay;
        private Label label6;
        private NumericUpDown LMS_TextScrollSpeed;
        private ComboBox comboBox1;
        private GroupBox groupBox2;
        private CheckBox checkBoxAdvancedForceStartup;
        private ComboBox comboSettingPrio;
        private Label labelSettingsPrio;
        private GroupBox groupBox3;
        private NumericUpDown txtbx_PS_PortNumber;
        private Label label9;
        private TextBox txtbx_PS_IPAddress;
        private Label label8;
        private Button button_Main_Cancel;
        private Button button_Main_Save;
        
        private TextBox textBox_ConnectName;
        private Label label10;
        private GroupBox groupSettingsScreen;
        private GroupBox groupboxbright;
        private Label label4;
        private NumericUpDown SBValue_SS;
        private Label label3;
        private Label label2;
        private Label label1;
        private NumericUpDown SBValue_Video;
        private NumericUpDown SBValue_Night;
        private NumericUpDown SBValue_Day;
        private GroupBox groupBox1;
        private Label label16;
        private ComboBox cmbx_Aspect;
        private Label label_AutoRes4;
        private Label label_AutoRes2;
        private Label label_AutoRes3;
        private Label label_AutoRes1;
        private TextBox textBoxScreenOffY;
        private CheckBox checkBoxSettingsAutoRes;
        private TextBox textBoxScreenHeight;
        private CheckBox checkBoxSettingsCustomRes;
        private TextBox textBoxScreenWidth;
        private TextBox textBoxScreenOffX;
        private Label labelSettingsScreenOffX;
        private Label labelSettingsScreenOffY;
        private Label labelSettingsScreenY;
        private Label labelSettingsScreenW;
        private ComboBox comboSettingsDisplay;
        /// <summary>
        /// Fallback selection: the primary screen, labelled with its full device name and the
        /// number 1. AspectRatio is not set here, so it stays null until a combo item replaces this
        /// object.
        /// </summary>
        private Display CurrentDisplay = new Display() { Screen = Screen.PrimaryScreen, DisplayName = "1 : " + Screen.PrimaryScreen.DeviceName + " (" + Screen.PrimaryScreen.Bounds.Width + "x" + Screen.PrimaryScreen.Bounds.Height + ")" };
        /// <summary>
        /// True while custom mode is active. Only the two resolution click handlers set it, and the
        /// display combo handler reads it to decide whether to refresh the info labels.
        /// </summary>
        private bool CustomResolution;
        private CheckBox chkbx_IsLocalInstall;

        public MPDisplayConfig()
        {
            // Controls must exist before anything else touches them.
            InitializeComponent();  
            // Must run before LoadMPDisplaySettings, which matches the saved device name against
            // these items.
            GetDisplays();            
            // Fills the priority list before the loader sets its text.
            GetProcessPriority();            
            LoadMPDisplaySettings();            
        }

        protected override void Dispose( bool disposing )
        {
            // Only managed components are released, and only on an explicit dispose.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Settings setup

        private void button_Main_Save_Click(object sender, EventArgs e)
        {            
            // If saving throws, Close is not reached and the form stays open.
            SaveMPDisplaySettings();            
            Close();            
        }

        private void button_Main_Cancel_Click(object sender, EventArgs e)
        {            
            // Control changes are dropped because nothing is written.
            Close();            
        }

        /// <summary>
        /// Combo item that pairs the language file's base name (Name, for example "Language_en",
        /// which is what gets stored) with the text shown in the list.
        /// </summary>
        internal class LanguageItem
        {
            public string Name { get; set; }
            public string DisplayName { get; set; }

            /// <summary>
            /// Supplies the combo text and falls back to the type name when DisplayName is null.
            /// </summary>
            public override string ToString()
            {
                if (DisplayName != null)
                    return DisplayName;
                else
                    return base.ToString();
            }
        }

        

        #region Loading and Saving MPDisplay Settings
        /// <summary>
        /// Refills the skin and language lists first so the stored values can be matched against
        /// them, then reads each key with a fallback value passed in the call.
        /// </summary>
        private void LoadMPDisplaySettings()
        {
            GetSkins();
            GetLanguages();

            using (MPD_Xml MPDisplaySettings = new MPD_Xml(programData + "GUISettings.xml"))
            {
                string screen = MPDisplaySettings.GetValueAsString("ScreenSettings", "Display", @"\\.\DISPLAY2");                
                // Matching uses the 12-character trimmed device name. When nothing matches,
                // CurrentDisplay keeps the primary-screen default.
                CurrentDisplay = GetDisplayByDeviceName(screen) == null ? CurrentDisplay : GetDisplayByDeviceName(screen);
                // A selection change raises comboSettingsDisplay_SelectedIndexChanged, which
                // writes the screen bounds into the size boxes. The custom values below are
                // therefore written afterwards and take precedence.
                comboSettingsDisplay.SelectedItem = CurrentDisplay;

                CustomResolution = MPDisplaySettings.GetValueAsBool("ScreenSettings", "CustomResolution", false);
                if(CustomResolution)
                {
                    textBoxScreenWidth.Text = MPDisplaySettings.GetValueAsString("ScreenSettings", "ScreenWidth", @"1280");
                    textBoxScreenHeight.Text = MPDisplaySettings.GetValueAsString("ScreenSettings", "ScreenHeight", @"720");
                    textBoxScreenOffX.Text = MPDisplaySettings.GetValueAsString("ScreenSettings", "ScreenOffSetX", @"0");
                    textBoxScreenOffY.Text = MPDisplaySettings.GetValueAsString("ScreenSettings", "ScreenOffSetY", @"0");
                    cmbx_Aspect.SelectedItem = MPDisplaySettings.GetValueAsString("ScreenSettings", "ScreenAspect", @"4:3");
                    // Reuses the click handler to switch the controls into custom mode. Both of
                    // its arguments are unused.
                    checkBoxSettingsCustomRes_Click(this, null);                    
                }
                else
                {
                    // Automatic mode shows the chosen screen's own size with zero offsets.
                    textBoxScreenWidth.Text = CurrentDisplay.Screen.Bounds.Width.ToString();
                    textBoxScreenHeight.Text = CurrentDisplay.Screen.Bounds.Height.ToString();
                    textBoxScreenOffX.Text = "0";
                    textBoxScreenOffY.Text = "0";
                    cmbx_Aspect.SelectedItem = CurrentDisplay.AspectRatio;
                    // Also disables the entry boxes and refreshes the info labels from
                    // CurrentDisplay.
                    checkBoxSettingsAutoRes_Click(this, null);
                }

                // GUI Settings
                comboBox1.Text = MPDisplaySettings.GetValueAsString("GlobalSkinSettings", "Skin", @"MPDisplay2");
                LMS_HideMouseCursor.Checked = MPDisplaySettings.GetValueAsBool("GlobalSkinSettings", "HideCursor", false);
                LMS_EnableTextScrolling.Checked = MPDisplaySettings.GetValueAsBool("GlobalSkinSettings", "EnableTextScrolling", false);
                LMS_EnableScreenSaver.Checked = MPDisplaySettings.GetValueAsBool("GlobalSkinSettings", "EnableScreenSaver", false);
                // NumericUpDown.Value must lie between the control's Minimum and Maximum. These
                // controls keep the default range of 0 to 100, so a stored value outside it raises
                // ArgumentOutOfRangeException.
                LMS_ScreenSaverTimeout.Value = MPDisplaySettings.GetValueAsInt("GlobalSkinSettings", "ScreenSaverTimeout", 30);
                LMS_TextScrollDelay.Value = MPDisplaySettings.GetValueAsInt("GlobalSkinSettings", "TextScrollDelay", 3);
                LMS_TextScrollSpeed.Value = MPDisplaySettings.GetValueAsInt("GlobalSkinSettings", "TextScrollSpeed", 25);
                LMS_EnableControlAnimations.Checked = MPDisplaySettings.GetValueAsBool("GlobalSkinSettings", "EnableControlAnimations", false);
                LMS_EnableWindowAnimations.Checked = MPDisplaySettings.GetValueAsBool("GlobalSkinSettings", "EnableWindowAnimations", false);
                LMS_WindowTimeout.Value = MPDisplaySettings.GetValueAsInt("GlobalSkinSettings", "WindowTimeout", 15);

                // Matched by exact, case-sensitive Name against the items from GetLanguages. With
                // no match, the selection is left unchanged.
                var language = MPDisplaySettings.GetValueAsString("GlobalSkinSettings", "Language", "Language_en");
                foreach (LanguageItem languageItem in cmbx_MS_Language.Items)
                {
                    if (languageItem.Name.Equals(language))
                    {
                        cmbx_MS_Language.SelectedItem = languageItem;
                        break;
                    }
                }

                // General Settings
                comboSettingPrio.Text = MPDisplaySettings.GetValueAsString("MPDisplaySettings", "Priority", "");
                // These loaded fallbacks (30, 100, 50, 0) replace the values the designer put into
                // the brightness boxes.
                SBValue_Video.Value = MPDisplaySettings.GetValueAsInt("MPDisplaySettings", "BrightnessVideo", 30);
                SBValue_Day.Value = MPDisplaySettings.GetValueAsInt("MPDisplaySettings", "BrightnessDay", 100);
                SBValue_Night.Value = MPDisplaySettings.GetValueAsInt("MPDisplaySettings", "BrightnessNight", 50);
                SBValue_SS.Value = MPDisplaySettings.GetValueAsInt("MPDisplaySettings", "BrightnessScreenSave", 0);
                checkBoxAdvancedForceStartup.Checked = MPDisplaySettings.GetValueAsBool("MPDisplaySettings", "ForcedStart", false);

                // Network Settings                
                txtbx_PS_IPAddress.Text = MPDisplaySettings.GetValueAsString("Connection", "IPAddress", "127.0.0.1");
                // The designer raises this control's Maximum to 65535, so any valid TCP port fits.
                txtbx_PS_PortNumber.Value = MPDisplaySettings.GetValueAsInt("Connection", "Port", 44444);
                chkbx_IsLocalInstall.Checked = MPDisplaySettings.GetValueAsBool("Connection", "MPDisplayIsLocal", false);
                textBox_ConnectName.Text = MPDisplaySettings.GetValueAsString("Connection", "Name", "MPDisplay0");
            }
        }

        /// <summary>
        /// Writes every control back inside one MPD_Xml scope, using the same section and key names
        /// the loader reads.
        /// </summary>
        private void SaveMPDisplaySettings()
        {
            using (MPD_Xml MPDisplaySettings = new MPD_Xml(programData + "GUISettings.xml"))
            {
                // General Settings
                MPDisplaySettings.SetValue("MPDisplaySettings", "BrightnessVideo", SBValue_Video.Value);
                MPDisplaySettings.SetValue("MPDisplaySettings", "BrightnessDay", SBValue_Day.Value);
                MPDisplaySettings.SetValue("MPDisplaySettings", "BrightnessNight", SBValue_Night.Value);
                MPDisplaySettings.SetValue("MPDisplaySettings", "BrightnessScreenSave", SBValue_SS.Value);
                MPDisplaySettings.SetValue("MPDisplaySettings", "Priority", comboSettingPrio.Text);
                MPDisplaySettings.SetValue("MPDisplaySettings", "ForcedStart", checkBoxAdvancedForceStartup.Checked);

                //Screen Settings
                MPDisplaySettings.SetValue("ScreenSettings", "Display", GetDeviceNameXP(CurrentDisplay.Screen.DeviceName));
                // The click handlers keep this check box in step with CustomResolution.
                MPDisplaySettings.SetValue("ScreenSettings", "CustomResolution", checkBoxSettingsCustomRes.Checked);
                // The size and offset texts are saved as typed, without numeric checks. In
                // automatic mode they hold the screen bounds written by load or by the display
                // handler.
                MPDisplaySettings.SetValue("ScreenSettings", "ScreenWidth", textBoxScreenWidth.Text);
                MPDisplaySettings.SetValue("ScreenSettings", "ScreenHeight", textBoxScreenHeight.Text);
                MPDisplaySettings.SetValue("ScreenSettings", "ScreenOffSetX", textBoxScreenOffX.Text);
                MPDisplaySettings.SetValue("ScreenSettings", "ScreenOffSetY", textBoxScreenOffY.Text);
                // The designer gives this combo only "4:3" and "16:9" as items.
                MPDisplaySettings.SetValue("ScreenSettings", "ScreenAspect", (string)cmbx_Aspect.SelectedItem);

                //GUI Settings
                MPDisplaySettings.SetValue("GlobalSkinSettings", "HideCursor", LMS_HideMouseCursor.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "EnableTextScrolling", LMS_EnableTextScrolling.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "EnableScreenSaver", LMS_EnableScreenSaver.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "ScreenSaverTimeout", LMS_ScreenSaverTimeout.Value);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "TextScrollDelay", LMS_TextScrollDelay.Value);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "TextScrollSpeed", LMS_TextScrollSpeed.Value);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "Skin", comboBox1.Text);                
                // Written from the same check box as EnableScreenSaver, so both keys always carry
                // the same value.
                MPDisplaySettings.SetValue("GlobalSkinSettings", "UseScreenSaver", LMS_EnableScreenSaver.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "EnableControlAnimations", LMS_EnableControlAnimations.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "EnableWindowAnimations", LMS_EnableWindowAnimations.Checked);
                MPDisplaySettings.SetValue("GlobalSkinSettings", "WindowTimeout", LMS_WindowTimeout.Value);
                var selectedLanguage = cmbx_MS_Language.SelectedItem as LanguageItem;
                // With no language selected, this call writes no Language key.
                if (selectedLanguage != null)
                    MPDisplaySettings.SetValue("GlobalSkinSettings", "Language", selectedLanguage.Name);

                // Connection Settings
                MPDisplaySettings.SetValue("Connection", "IPAddress", txtbx_PS_IPAddress.Text);
                MPDisplaySettings.SetValue("Connection", "Port", txtbx_PS_PortNumber.Value);
                MPDisplaySettings.SetValue("Connection", "Name", textBox_ConnectName.Text);
                MPDisplaySettings.SetValue("Connection", "MPDisplayIsLocal", chkbx_IsLocalInstall.Checked);
            }
        }
        #endregion Loading and Saving MPDisplay Settings

        #region Screen Settings
        /// <summary>
        /// Keeps the first 12 characters of a device name, e.g. "\\.\DISPLAY1\Monitor0" becomes
        /// "\\.\DISPLAY1". Null or empty input yields "\\.\DISPLAY1".
        /// </summary>
        private string GetDeviceNameXP(string screenName)
        {
            if (!String.IsNullOrEmpty(screenName))
            {
                return screenName.Length > 12 ? screenName.Substring(0, 12) : screenName;                
            }
            else
            {
                return @"\\.\DISPLAY1";
            }
        }

        /// <summary>
        /// Makes the picked item the current display and resets the size boxes to its bounds with
        /// zero offsets, in both modes. Only the info label refresh is skipped in custom mode.
        /// </summary>
        private void comboSettingsDisplay_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboSettingsDisplay.SelectedItem != null)
            {
                // The as-cast leaves CurrentDisplay untouched if an item is not a Display.
                var display = comboSettingsDisplay.SelectedItem as Display;
                if (display != null)
                {
                    this.CurrentDisplay = display;
                    textBoxScreenWidth.Text = CurrentDisplay.Screen.Bounds.Width.ToString();
                    textBoxScreenHeight.Text = CurrentDisplay.Screen.Bounds.Height.ToString();
                    textBoxScreenOffX.Text = "0";
                    textBoxScreenOffY.Text = "0";
                    cmbx_Aspect.SelectedItem = CurrentDisplay.AspectRatio;                   

                    if (!CustomResolution)
                        UpdateScreenInfo(CurrentDisplay);
                }
            }
        }

        /// <summary>
        /// Fills the four automatic-mode labels from the screen's bounds, primary flag and
        /// precomputed ratio string.
        /// </summary>
        private void UpdateScreenInfo(Display screen)
        {
           label_AutoRes1.Text = "ScreenSize: " + screen.Screen.Bounds.Width + "x" + screen.Screen.Bounds.Height;           
           label_AutoRes3.Text = "Aspect Ratio: " + screen.AspectRatio;
           label_AutoRes4.Text = "IsPrimary: " + screen.Screen.Primary;
           label_AutoRes2.Text = "ScreenLocation: X=" + screen.Screen.Bounds.Location.X + ", Y=" + screen.Screen.Bounds.Location.Y;        
        }

        /// <summary>
        /// Euclid's algorithm by recursion, e.g. (1080, 1920) → (1920, 1080) → (1080, 840) → (840,
        /// 240) → (240, 120) → (120, 0), which gives 120.
        /// </summary>
        private static int GetGreatestCommonDivisor(int a, int b)
        {
            if (b == 0)
                return a;
            return GetGreatestCommonDivisor(b, a % b);
        }

        /// <summary>
        /// The format arguments are swapped so width comes first: 1920x1080 with gcd 120 gives
        /// "16:9". The ratio is not rounded to a common name, so 1366x768 (gcd 2) gives "683:384".
        /// </summary>
        private string GetAspectRatio(Screen screen)
        {
            int gcd = GetGreatestCommonDivisor(screen.Bounds.Height, screen.Bounds.Width);
            return String.Format("{1}:{0}", screen.Bounds.Height / gcd, screen.Bounds.Width / gcd);
        }

        /// <summary>
        /// Enables the size, offset and aspect inputs and hides the automatic info labels. Setting
        /// both check boxes here makes them behave like radio buttons.
        /// </summary>
        private void checkBoxSettingsCustomRes_Click(object sender, EventArgs e)
        {
            CustomResolution = true;

            textBoxScreenHeight.Enabled = true;
            textBoxScreenOffX.Enabled = true;
            textBoxScreenOffY.Enabled = true;
            textBoxScreenWidth.Enabled = true;

            labelSettingsScreenY.Enabled = true;
            labelSettingsScreenW.Enabled = true;
            labelSettingsScreenOffY.Enabled = true;
            labelSettingsScreenOffX.Enabled = true;

            checkBoxSettingsAutoRes.Checked = false;
            checkBoxSettingsCustomRes.Checked = true;

            label_AutoRes1.Visible = false;
            label_AutoRes2.Visible = false;
            label_AutoRes3.Visible = false;
            label_AutoRes4.Visible = false;
            cmbx_Aspect.Enabled = true;
        }

        /// <summary>
        /// Reverses the custom-mode changes and refreshes the info labels from CurrentDisplay. The
        /// size boxes keep whatever they held; they are not reset to the screen bounds here.
        /// </summary>
        private void checkBoxSettingsAutoRes_Click(object sender, EventArgs e)
        {
            CustomResolution = false;

            textBoxScreenHeight.Enabled = false;
            textBoxScreenOffX.Enabled = false;
            textBoxScreenOffY.Enabled = false;
            textBoxScreenWidth.Enabled = false;

            labelSettingsScreenY.Enabled = false;
            labelSettingsScreenW.Enabled = false;
            labelSettingsScreenOffY.Enabled = false;
            labelSettingsScreenOffX.Enabled = false;

            checkBoxSettingsAutoRes.Checked = true;
            checkBoxSettingsCustomRes.Checked = false;

            label_AutoRes1.Visible = true;
            label_AutoRes2.Visible = true;
            label_AutoRes3.Visible = true;
            label_AutoRes4.Visible = true;
            cmbx_Aspect.Enabled = false;
            UpdateScreenInfo(CurrentDisplay);
        }

        /// <summary>
        /// Combo item that wraps a Screen with its list label and an aspect ratio string computed
        /// once when the item is built.
        /// </summary>
        internal class Display
        {
            public Screen Screen { get; set; }
            public string DisplayName { get; set; }
            public string AspectRatio { get; set; }

            /// <summary>
            /// Supplies the combo text and falls back to the type name when DisplayName is null.
            /// </summary>
            public override string ToString()
            {
                if (DisplayName != null)
                    return DisplayName;
                else
                    return base.ToString();
            }
        }

        /// <summary>
        /// Lists the names of the ThreadPriority enum values (Lowest through Highest). The loader
        /// sets the combo's Text directly, so a stored string outside this list still shows.
        /// </summary>
        private void GetProcessPriority()
        {
            foreach (ThreadPriority p in Enum.GetValues(typeof(ThreadPriority)))
            {
                comboSettingPrio.Items.Add(p.ToString());
            }
        }

        /// <summary>
        /// Numbers the screens from 1 in Screen.AllScreens order and labels each item like "2 :
        /// \\.\DISPLAY2 (1920x1080)", using the trimmed device name.
        /// </summary>
        public void GetDisplays()
        {
            int numScreen = 0;
            string screenName;
            foreach (var screen in Screen.AllScreens)
            {
                numScreen++;
                screenName = numScreen + " : " + GetDeviceNameXP(screen.DeviceName) + " (" + screen.Bounds.Width + "x" + screen.Bounds.Height + ")";
                comboSettingsDisplay.Items.Add(new Display { DisplayName = screenName, Screen = screen, AspectRatio = GetAspectRatio(screen) });
            }
        }

        /// <summary>
        /// Returns the first item whose label equals name exactly, or null when none does.
        /// </summary>
        private Display GetDisplayByItemName(string name)
        {            
            foreach (Display display in comboSettingsDisplay.Items)
            {
                if (display.DisplayName.Equals(name))
                    return display;
            }
            return null;            
        }

        /// <summary>
        /// Returns the first item whose trimmed device name equals name, or null, which the loader
        /// treats as "keep the default".
        /// </summary>
        private Display GetDisplayByDeviceName(string name)
        {
            foreach (Display display in comboSettingsDisplay.Items)
            {
                if (GetDeviceNameXP(display.Screen.DeviceName).Equals(name))
                    return display;
            }
            return null;
        }
        #endregion Screen Settings

        #region GUI Settings
        /// <summary>
        /// The list is cleared before reading the folder. If the Skin folder cannot be read, the
        /// list stays empty and a message box is shown.
        /// </summary>
        private void GetSkins()
        {
            try
            {

                comboBox1.Items.Clear();
                var skinFolder = programData + @"Skin\";
                string[] dirs = Directory.GetDirectories(skinFolder);

                foreach (string dir in dirs)
                {
                    // Directory.GetDirectories returns paths that start with the folder passed in,
                    // so cutting that prefix leaves only the subfolder name, e.g. "MPDisplay2".
                    comboBox1.Items.Add(dir.Substring(skinFolder.Length));
                }
            }
            catch (Exception)
            {
                MessageBox.Show("No Skin Folders Found, Please Install A MPDisplay++ Skin", "Skin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void GetLanguages()
        {
            try
            {
                cmbx_MS_Language.Items.Clear();
                var languageFolder = programData + @"Language\";
                // The pattern restricts the listing to files named like Language_xx.xml. The base
                // name is later split on '_' into a prefix and a code.
                string[] languageFiles = Directory.GetFiles(languageFolder, "Language_??.xml");
                if (languageFiles.Count() > 0)
                {
                    foreach (string languageFile in languageFiles)
                    {
                        string langName = Path.GetFileNameWithoutExtension(languageFile);
                        string[] langParts = langName.Split('_');

                        using (MPD_Xml xmlFile = new MPD_Xml(languageFile))
                        {
                            // When the file has no LongName, the fallback label is built from the
                            // split name, e.g. "Language_en" becomes "Language (en)".
                            string langText = xmlFile.GetValueAsString("Language", "LongName", langParts[0] + " (" + langParts[1] + ")");
                            var item = new LanguageItem { DisplayName = langText, Name = langName };
                            cmbx_MS_Language.Items.Add(item);
                        }
                    }
                }
                else
                {
                    // Reached when the folder exists but holds no matching files. The list is left
                    // empty.
                    MessageBox.Show("No Language Files Found, Please Add A Language File To The Language Folder:" +
                        Environment.NewLine + languageFolder, "Skin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception)
            {
                // Any exception from the listing, the split or the XML reads ends up here. Items
                // added before the failure stay in the list.
                MessageBox.Show("No Language Folder Found ", "Skin Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Designer layout code. Besides building and placing the controls, it wires the only event
        /// handlers: the Save and Cancel clicks, both resolution check boxes, and the display
        /// combo's selection change. It also sets the port box's maximum of 65535 and the two
        /// aspect ratio items.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MPDisplayConfig));
            this.groupSettingsGUI = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cmbx_MS_Language = new System.Windows.Forms.ComboBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.LMS_EnableControlAnimations = new System.Windows.Forms.CheckBox();
            this.LMS_EnableWindowAnimations = new System.Windows.Forms.CheckBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.LMS_WindowTimeout = new System.Windows.Forms.NumericUpDown();
            this.LMS_HideMouseCursor = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.LMS_EnableScreenSaver = new System.Windows.Forms.CheckBox();
            this.labelSettingsSStimeout = new System.Windows.Forms.Label();
            this.LMS_ScreenSaverTimeout = new System.Windows.Forms.NumericUpDown();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.LMS_EnableTextScrolling = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.LMS_TextScrollDelay = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.LMS_TextScrollSpeed = new System.Windows.Forms.NumericUpDown();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxAdvancedForceStartup = new System.Windows.Forms.CheckBox();
            this.comboSettingPrio = new System.Windows.Forms.ComboBox();
            this.labelSettingsPrio = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkbx_IsLocalInstall = new System.Windows.Forms.CheckBox();
            this.textBox_ConnectName = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtbx_PS_PortNumber = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.txtbx_PS_IPAddress = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.button_Main_Cancel = new System.Windows.Forms.Button();
            this.button_Main_Save = new System.Windows.Forms.Button();
            this.groupSettingsScreen = new System.Windows.Forms.GroupBox();
            this.groupboxbright = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SBValue_SS = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SBValue_Video = new System.Windows.Forms.NumericUpDown();
            this.SBValue_Night = new System.Windows.Forms.NumericUpDown();
            this.SBValue_Day = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label16 = new System.Windows.Forms.Label();
            this.cmbx_Aspect = new System.Windows.Forms.ComboBox();
            this.label_AutoRes4 = new System.Windows.Forms.Label();
            this.label_AutoRes2 = new System.Windows.Forms.Label();
            this.label_AutoRes3 = new System.Windows.Forms.Label();
            this.label_AutoRes1 = new System.Windows.Forms.Label();
            this.textBoxScreenOffY = new System.Windows.Forms.TextBox();
            this.checkBoxSettingsAutoRes = new System.Windows.Forms.CheckBox();
            this.textBoxScreenHeight = new System.Windows.Forms.TextBox();
            this.checkBoxSettingsCustomRes = new System.Windows.Forms.CheckBox();
            this.textBoxScreenWidth = new System.Windows.Forms.TextBox();
            this.textBoxScreenOffX = new System.Windows.Forms.TextBox();
            this.labelSettingsScreenOffX = new System.Windows.Forms.Label();
            this.labelSettingsScreenOffY = new System.Windows.Forms.Label();
            this.labelSettingsScreenY = new System.Windows.Forms.Label();
            this.labelSettingsScreenW = new System.Windows.Forms.Label();
            this.comboSettingsDisplay = new System.Windows.Forms.ComboBox();
            this.groupSettingsGUI.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_WindowTimeout)).BeginInit();
            this.groupBox6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_ScreenSaverTimeout)).BeginInit();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_TextScrollDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_TextScrollSpeed)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtbx_PS_PortNumber)).BeginInit();
            this.groupSettingsScreen.SuspendLayout();
            this.groupboxbright.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_SS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Video)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Night)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Day)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupSettingsGUI
            // 
            this.groupSettingsGUI.Controls.Add(this.label11);
            this.groupSettingsGUI.Controls.Add(this.cmbx_MS_Language);
            this.groupSettingsGUI.Controls.Add(this.groupBox8);
            this.groupSettingsGUI.Controls.Add(this.groupBox7);
            this.groupSettingsGUI.Controls.Add(this.groupBox6);
            this.groupSettingsGUI.Controls.Add(this.groupBox5);
            this.groupSettingsGUI.Controls.Add(this.comboBox1);
            this.groupSettingsGUI.Location = new System.Drawing.Point(550, 16);
            this.groupSettingsGUI.Name = "groupSettingsGUI";
            this.groupSettingsGUI.Size = new System.Drawing.Size(367, 295);
            this.groupSettingsGUI.TabIndex = 37;
            this.groupSettingsGUI.TabStop = false;
            this.groupSettingsGUI.Text = "Skin";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(18, 61);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(92, 13);
            this.label11.TabIndex = 67;
            this.label11.Text = "Display Language";
            // 
            // cmbx_MS_Language
            // 
            this.cmbx_MS_Language.FormattingEnabled = true;
            this.cmbx_MS_Language.Location = new System.Drawing.Point(116, 57);
            this.cmbx_MS_Language.Name = "cmbx_MS_Language";
            this.cmbx_MS_Language.Size = new System.Drawing.Size(245, 21);
            this.cmbx_MS_Language.TabIndex = 66;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.LMS_EnableControlAnimations);
            this.groupBox8.Controls.Add(this.LMS_EnableWindowAnimations);
            this.groupBox8.Location = new System.Drawing.Point(186, 205);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(165, 84);
            this.groupBox8.TabIndex = 65;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Animation";
            // 
            // LMS_EnableControlAnimations
            // 
            this.LMS_EnableControlAnimations.AutoSize = true;
            this.LMS_EnableControlAnimations.Location = new System.Drawing.Point(6, 45);
            this.LMS_EnableControlAnimations.Name = "LMS_EnableControlAnimations";
            this.LMS_EnableControlAnimations.Size = new System.Drawing.Size(149, 17);
            this.LMS_EnableControlAnimations.TabIndex = 1;
            this.LMS_EnableControlAnimations.Text = "Enable Control Animations";
            this.LMS_EnableControlAnimations.UseVisualStyleBackColor = true;
            // 
            // LMS_EnableWindowAnimations
            // 
            this.LMS_EnableWindowAnimations.AutoSize = true;
            this.LMS_EnableWindowAnimations.Location = new System.Drawing.Point(6, 19);
            this.LMS_EnableWindowAnimations.Name = "LMS_EnableWindowAnimations";
            this.LMS_EnableWindowAnimations.Size = new System.Drawing.Size(155, 17);
            this.LMS_EnableWindowAnimations.TabIndex = 0;
            this.LMS_EnableWindowAnimations.Text = "Enable Window Animations";
            this.LMS_EnableWindowAnimations.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label5);
            this.groupBox7.Controls.Add(this.LMS_WindowTimeout);
            this.groupBox7.Controls.Add(this.LMS_HideMouseCursor);
            this.groupBox7.Location = new System.Drawing.Point(186, 99);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(165, 100);
            this.groupBox7.TabIndex = 64;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "General";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(4, 55);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 13);
            this.label5.TabIndex = 62;
            this.label5.Text = "Window Timeout";
            // 
            // LMS_WindowTimeout
            // 
            this.LMS_WindowTimeout.Location = new System.Drawing.Point(92, 52);
            this.LMS_WindowTimeout.Name = "LMS_WindowTimeout";
            this.LMS_WindowTimeout.Size = new System.Drawing.Size(66, 20);
            this.LMS_WindowTimeout.TabIndex = 61;
            // 
            // LMS_HideMouseCursor
            // 
            this.LMS_HideMouseCursor.AutoSize = true;
            this.LMS_HideMouseCursor.Location = new System.Drawing.Point(29, 20);
            this.LMS_HideMouseCursor.Name = "LMS_HideMouseCursor";
            this.LMS_HideMouseCursor.Size = new System.Drawing.Size(116, 17);
            this.LMS_HideMouseCursor.TabIndex = 60;
            this.LMS_HideMouseCursor.Text = "Hide Mouse Cursor";
            this.LMS_HideMouseCursor.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.LMS_EnableScreenSaver);
            this.groupBox6.Controls.Add(this.labelSettingsSStimeout);
            this.groupBox6.Controls.Add(this.LMS_ScreenSaverTimeout);
            this.groupBox6.Location = new System.Drawing.Point(14, 204);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(160, 84);
            this.groupBox6.TabIndex = 63;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Screen Saver";
            // 
            // LMS_EnableScreenSaver
            // 
            this.LMS_EnableScreenSaver.AutoSize = true;
            this.LMS_EnableScreenSaver.Location = new System.Drawing.Point(18, 19);
            this.LMS_EnableScreenSaver.Name = "LMS_EnableScreenSaver";
            this.LMS_EnableScreenSaver.Size = new System.Drawing.Size(124, 17);
            this.LMS_EnableScreenSaver.TabIndex = 58;
            this.LMS_EnableScreenSaver.Text = "Enable ScreenSaver";
            this.LMS_EnableScreenSaver.UseVisualStyleBackColor = true;
            // 
            // labelSettingsSStimeout
            // 
            this.labelSettingsSStimeout.AutoSize = true;
            this.labelSettingsSStimeout.Location = new System.Drawing.Point(3, 47);
            this.labelSettingsSStimeout.Name = "labelSettingsSStimeout";
            this.labelSettingsSStimeout.Size = new System.Drawing.Size(71, 13);
            this.labelSettingsSStimeout.TabIndex = 48;
            this.labelSettingsSStimeout.Text = "Timeout (Min)";
            // 
            // LMS_ScreenSaverTimeout
            // 
            this.LMS_ScreenSaverTimeout.Location = new System.Drawing.Point(80, 43);
            this.LMS_ScreenSaverTimeout.Name = "LMS_ScreenSaverTimeout";
            this.LMS_ScreenSaverTimeout.Size = new System.Drawing.Size(64, 20);
            this.LMS_ScreenSaverTimeout.TabIndex = 59;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.LMS_EnableTextScrolling);
            this.groupBox5.Controls.Add(this.label7);
            this.groupBox5.Controls.Add(this.LMS_TextScrollDelay);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.LMS_TextScrollSpeed);
            this.groupBox5.Location = new System.Drawing.Point(13, 98);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(160, 100);
            this.groupBox5.TabIndex = 62;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Text Scrolling";
            // 
            // LMS_EnableTextScrolling
            // 
            this.LMS_EnableTextScrolling.AutoSize = true;
            this.LMS_EnableTextScrolling.Location = new System.Drawing.Point(15, 19);
            this.LMS_EnableTextScrolling.Name = "LMS_EnableTextScrolling";
            this.LMS_EnableTextScrolling.Size = new System.Drawing.Size(126, 17);
            this.LMS_EnableTextScrolling.TabIndex = 52;
            this.LMS_EnableTextScrolling.Text = "Enable Text Scrolling";
            this.LMS_EnableTextScrolling.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(6, 42);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 13);
            this.label7.TabIndex = 57;
            this.label7.Text = "Scroll Speed";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // LMS_TextScrollDelay
            // 
            this.LMS_TextScrollDelay.Location = new System.Drawing.Point(79, 66);
            this.LMS_TextScrollDelay.Name = "LMS_TextScrollDelay";
            this.LMS_TextScrollDelay.Size = new System.Drawing.Size(63, 20);
            this.LMS_TextScrollDelay.TabIndex = 54;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(6, 68);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(63, 13);
            this.label6.TabIndex = 55;
            this.label6.Text = "Scroll Delay";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // LMS_TextScrollSpeed
            // 
            this.LMS_TextScrollSpeed.Location = new System.Drawing.Point(79, 41);
            this.LMS_TextScrollSpeed.Name = "LMS_TextScrollSpeed";
            this.LMS_TextScrollSpeed.Size = new System.Drawing.Size(64, 20);
            this.LMS_TextScrollSpeed.TabIndex = 56;
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(14, 21);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(347, 21);
            this.comboBox1.TabIndex = 50;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxAdvancedForceStartup);
            this.groupBox2.Controls.Add(this.comboSettingPrio);
            this.groupBox2.Controls.Add(this.labelSettingsPrio);
            this.groupBox2.Location = new System.Drawing.Point(550, 317);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(383, 75);
            this.groupBox2.TabIndex = 38;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Advanced";
            // 
            // checkBoxAdvancedForceStartup
            // 
            this.checkBoxAdvancedForceStartup.Location = new System.Drawing.Point(206, 19);
            this.checkBoxAdvancedForceStartup.Name = "checkBoxAdvancedForceStartup";
            this.checkBoxAdvancedForceStartup.Size = new System.Drawing.Size(164, 50);
            this.checkBoxAdvancedForceStartup.TabIndex = 38;
            this.checkBoxAdvancedForceStartup.Text = "Force Plugin Startup, also if second screen is not found.";
            this.checkBoxAdvancedForceStartup.UseVisualStyleBackColor = true;
            // 
            // comboSettingPrio
            // 
            this.comboSettingPrio.FormattingEnabled = true;
            this.comboSettingPrio.Location = new System.Drawing.Point(10, 38);
            this.comboSettingPrio.Name = "comboSettingPrio";
            this.comboSettingPrio.Size = new System.Drawing.Size(165, 21);
            this.comboSettingPrio.TabIndex = 35;
            // 
            // labelSettingsPrio
            // 
            this.labelSettingsPrio.AutoSize = true;
            this.labelSettingsPrio.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsPrio.Location = new System.Drawing.Point(8, 22);
            this.labelSettingsPrio.Name = "labelSettingsPrio";
            this.labelSettingsPrio.Size = new System.Drawing.Size(79, 13);
            this.labelSettingsPrio.TabIndex = 26;
            this.labelSettingsPrio.Text = "Process Priority";
            this.labelSettingsPrio.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.Color.Transparent;
            this.groupBox3.Controls.Add(this.chkbx_IsLocalInstall);
            this.groupBox3.Controls.Add(this.textBox_ConnectName);
            this.groupBox3.Controls.Add(this.label10);
            this.groupBox3.Controls.Add(this.txtbx_PS_PortNumber);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.txtbx_PS_IPAddress);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox3.Location = new System.Drawing.Point(12, 15);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(142, 215);
            this.groupBox3.TabIndex = 39;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Connection";
            // 
            // chkbx_IsLocalInstall
            // 
            this.chkbx_IsLocalInstall.AutoSize = true;
            this.chkbx_IsLocalInstall.Location = new System.Drawing.Point(11, 186);
            this.chkbx_IsLocalInstall.Name = "chkbx_IsLocalInstall";
            this.chkbx_IsLocalInstall.Size = new System.Drawing.Size(70, 20);
            this.chkbx_IsLocalInstall.TabIndex = 7;
            this.chkbx_IsLocalInstall.Text = "IsLocal";
            this.chkbx_IsLocalInstall.UseVisualStyleBackColor = true;
            // 
            // textBox_ConnectName
            // 
            this.textBox_ConnectName.Location = new System.Drawing.Point(11, 153);
            this.textBox_ConnectName.Name = "textBox_ConnectName";
            this.textBox_ConnectName.Size = new System.Drawing.Size(120, 22);
            this.textBox_ConnectName.TabIndex = 5;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 131);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(112, 16);
            this.label10.TabIndex = 6;
            this.label10.Text = "ConnectionName";
            // 
            // txtbx_PS_PortNumber
            // 
            this.txtbx_PS_PortNumber.Location = new System.Drawing.Point(11, 99);
            this.txtbx_PS_PortNumber.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.txtbx_PS_PortNumber.Name = "txtbx_PS_PortNumber";
            this.txtbx_PS_PortNumber.Size = new System.Drawing.Size(120, 22);
            this.txtbx_PS_PortNumber.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 78);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(83, 16);
            this.label9.TabIndex = 3;
            this.label9.Text = "Port Number";
            // 
            // txtbx_PS_IPAddress
            // 
            this.txtbx_PS_IPAddress.Location = new System.Drawing.Point(11, 46);
            this.txtbx_PS_IPAddress.Name = "txtbx_PS_IPAddress";
            this.txtbx_PS_IPAddress.Size = new System.Drawing.Size(120, 22);
            this.txtbx_PS_IPAddress.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 24);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(74, 16);
            this.label8.TabIndex = 1;
            this.label8.Text = "IP Address";
            // 
            // button_Main_Cancel
            // 
            this.button_Main_Cancel.Location = new System.Drawing.Point(820, 398);
            this.button_Main_Cancel.Name = "button_Main_Cancel";
            this.button_Main_Cancel.Size = new System.Drawing.Size(102, 35);
            this.button_Main_Cancel.TabIndex = 41;
            this.button_Main_Cancel.Text = "Cancel";
            this.button_Main_Cancel.UseVisualStyleBackColor = true;
            this.button_Main_Cancel.Click += new System.EventHandler(this.button_Main_Cancel_Click);
            // 
            // button_Main_Save
            // 
            this.button_Main_Save.Location = new System.Drawing.Point(712, 398);
            this.button_Main_Save.Name = "button_Main_Save";
            this.button_Main_Save.Size = new System.Drawing.Size(102, 35);
            this.button_Main_Save.TabIndex = 42;
            this.button_Main_Save.Text = "Save";
            this.button_Main_Save.UseVisualStyleBackColor = true;
            this.button_Main_Save.Click += new System.EventHandler(this.button_Main_Save_Click);
            // 
            // groupSettingsScreen
            // 
            this.groupSettingsScreen.BackColor = System.Drawing.Color.Transparent;
            this.groupSettingsScreen.Controls.Add(this.groupboxbright);
            this.groupSettingsScreen.Controls.Add(this.groupBox1);
            this.groupSettingsScreen.Controls.Add(this.comboSettingsDisplay);
            this.groupSettingsScreen.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupSettingsScreen.Location = new System.Drawing.Point(160, 16);
            this.groupSettingsScreen.Name = "groupSettingsScreen";
            this.groupSettingsScreen.Size = new System.Drawing.Size(384, 376);
            this.groupSettingsScreen.TabIndex = 43;
            this.groupSettingsScreen.TabStop = false;
            this.groupSettingsScreen.Text = "Display";
            // 
            // groupboxbright
            // 
            this.groupboxbright.Controls.Add(this.label4);
            this.groupboxbright.Controls.Add(this.SBValue_SS);
            this.groupboxbright.Controls.Add(this.label3);
            this.groupboxbright.Controls.Add(this.label2);
            this.groupboxbright.Controls.Add(this.label1);
            this.groupboxbright.Controls.Add(this.SBValue_Video);
            this.groupboxbright.Controls.Add(this.SBValue_Night);
            this.groupboxbright.Controls.Add(this.SBValue_Day);
            this.groupboxbright.Location = new System.Drawing.Point(5, 285);
            this.groupboxbright.Name = "groupboxbright";
            this.groupboxbright.Size = new System.Drawing.Size(372, 85);
            this.groupboxbright.TabIndex = 53;
            this.groupboxbright.TabStop = false;
            this.groupboxbright.Text = "Brightness";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(183, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 13);
            this.label4.TabIndex = 53;
            this.label4.Text = "ScreenSaver %";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SBValue_SS
            // 
            this.SBValue_SS.Location = new System.Drawing.Point(271, 54);
            this.SBValue_SS.Name = "SBValue_SS";
            this.SBValue_SS.Size = new System.Drawing.Size(83, 22);
            this.SBValue_SS.TabIndex = 52;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(183, 30);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 13);
            this.label3.TabIndex = 51;
            this.label3.Text = "Video Playing %";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(69, 13);
            this.label2.TabIndex = 50;
            this.label2.Text = "Night Time %";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 49;
            this.label1.Text = "Day-Time %";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // SBValue_Video
            // 
            this.SBValue_Video.Location = new System.Drawing.Point(271, 26);
            this.SBValue_Video.Name = "SBValue_Video";
            this.SBValue_Video.Size = new System.Drawing.Size(83, 22);
            this.SBValue_Video.TabIndex = 2;
            this.SBValue_Video.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // SBValue_Night
            // 
            this.SBValue_Night.Location = new System.Drawing.Point(94, 54);
            this.SBValue_Night.Name = "SBValue_Night";
            this.SBValue_Night.Size = new System.Drawing.Size(83, 22);
            this.SBValue_Night.TabIndex = 1;
            this.SBValue_Night.Value = new decimal(new int[] {
            70,
            0,
            0,
            0});
            // 
            // SBValue_Day
            // 
            this.SBValue_Day.Location = new System.Drawing.Point(94, 26);
            this.SBValue_Day.Name = "SBValue_Day";
            this.SBValue_Day.Size = new System.Drawing.Size(83, 22);
            this.SBValue_Day.TabIndex = 0;
            this.SBValue_Day.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label16);
            this.groupBox1.Controls.Add(this.cmbx_Aspect);
            this.groupBox1.Controls.Add(this.label_AutoRes4);
            this.groupBox1.Controls.Add(this.label_AutoRes2);
            this.groupBox1.Controls.Add(this.label_AutoRes3);
            this.groupBox1.Controls.Add(this.label_AutoRes1);
            this.groupBox1.Controls.Add(this.textBoxScreenOffY);
            this.groupBox1.Controls.Add(this.checkBoxSettingsAutoRes);
            this.groupBox1.Controls.Add(this.textBoxScreenHeight);
            this.groupBox1.Controls.Add(this.checkBoxSettingsCustomRes);
            this.groupBox1.Controls.Add(this.textBoxScreenWidth);
            this.groupBox1.Controls.Add(this.textBoxScreenOffX);
            this.groupBox1.Controls.Add(this.labelSettingsScreenOffX);
            this.groupBox1.Controls.Add(this.labelSettingsScreenOffY);
            this.groupBox1.Controls.Add(this.labelSettingsScreenY);
            this.groupBox1.Controls.Add(this.labelSettingsScreenW);
            this.groupBox1.Location = new System.Drawing.Point(6, 55);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(371, 224);
            this.groupBox1.TabIndex = 52;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Resolution";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(182, 137);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(68, 13);
            this.label16.TabIndex = 57;
            this.label16.Text = "Aspect Ratio";
            this.label16.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // cmbx_Aspect
            // 
            this.cmbx_Aspect.FormattingEnabled = true;
            this.cmbx_Aspect.Items.AddRange(new object[] {
            "4:3",
            "16:9"});
            this.cmbx_Aspect.Location = new System.Drawing.Point(180, 152);
            this.cmbx_Aspect.Name = "cmbx_Aspect";
            this.cmbx_Aspect.Size = new System.Drawing.Size(70, 24);
            this.cmbx_Aspect.TabIndex = 56;
            // 
            // label_AutoRes4
            // 
            this.label_AutoRes4.AutoSize = true;
            this.label_AutoRes4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_AutoRes4.Location = new System.Drawing.Point(166, 68);
            this.label_AutoRes4.Name = "label_AutoRes4";
            this.label_AutoRes4.Size = new System.Drawing.Size(41, 13);
            this.label_AutoRes4.TabIndex = 55;
            this.label_AutoRes4.Text = "label14";
            // 
            // label_AutoRes2
            // 
            this.label_AutoRes2.AutoSize = true;
            this.label_AutoRes2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_AutoRes2.Location = new System.Drawing.Point(166, 49);
            this.label_AutoRes2.Name = "label_AutoRes2";
            this.label_AutoRes2.Size = new System.Drawing.Size(41, 13);
            this.label_AutoRes2.TabIndex = 54;
            this.label_AutoRes2.Text = "label15";
            // 
            // label_AutoRes3
            // 
            this.label_AutoRes3.AutoSize = true;
            this.label_AutoRes3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_AutoRes3.Location = new System.Drawing.Point(7, 68);
            this.label_AutoRes3.Name = "label_AutoRes3";
            this.label_AutoRes3.Size = new System.Drawing.Size(41, 13);
            this.label_AutoRes3.TabIndex = 53;
            this.label_AutoRes3.Text = "label13";
            // 
            // label_AutoRes1
            // 
            this.label_AutoRes1.AutoSize = true;
            this.label_AutoRes1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_AutoRes1.Location = new System.Drawing.Point(7, 49);
            this.label_AutoRes1.Name = "label_AutoRes1";
            this.label_AutoRes1.Size = new System.Drawing.Size(41, 13);
            this.label_AutoRes1.TabIndex = 52;
            this.label_AutoRes1.Text = "label12";
            // 
            // textBoxScreenOffY
            // 
            this.textBoxScreenOffY.Location = new System.Drawing.Point(107, 190);
            this.textBoxScreenOffY.Name = "textBoxScreenOffY";
            this.textBoxScreenOffY.Size = new System.Drawing.Size(40, 22);
            this.textBoxScreenOffY.TabIndex = 46;
            // 
            // checkBoxSettingsAutoRes
            // 
            this.checkBoxSettingsAutoRes.AutoSize = true;
            this.checkBoxSettingsAutoRes.Location = new System.Drawing.Point(8, 23);
            this.checkBoxSettingsAutoRes.Name = "checkBoxSettingsAutoRes";
            this.checkBoxSettingsAutoRes.Size = new System.Drawing.Size(86, 20);
            this.checkBoxSettingsAutoRes.TabIndex = 39;
            this.checkBoxSettingsAutoRes.Text = "Automatic";
            this.checkBoxSettingsAutoRes.UseVisualStyleBackColor = true;
            this.checkBoxSettingsAutoRes.Click += new System.EventHandler(this.checkBoxSettingsAutoRes_Click);
            // 
            // textBoxScreenHeight
            // 
            this.textBoxScreenHeight.Location = new System.Drawing.Point(7, 190);
            this.textBoxScreenHeight.Name = "textBoxScreenHeight";
            this.textBoxScreenHeight.Size = new System.Drawing.Size(80, 22);
            this.textBoxScreenHeight.TabIndex = 42;
            // 
            // checkBoxSettingsCustomRes
            // 
            this.checkBoxSettingsCustomRes.AutoSize = true;
            this.checkBoxSettingsCustomRes.Location = new System.Drawing.Point(8, 114);
            this.checkBoxSettingsCustomRes.Name = "checkBoxSettingsCustomRes";
            this.checkBoxSettingsCustomRes.Size = new System.Drawing.Size(72, 20);
            this.checkBoxSettingsCustomRes.TabIndex = 40;
            this.checkBoxSettingsCustomRes.Text = "Custom";
            this.checkBoxSettingsCustomRes.UseVisualStyleBackColor = true;
            this.checkBoxSettingsCustomRes.Click += new System.EventHandler(this.checkBoxSettingsCustomRes_Click);
            // 
            // textBoxScreenWidth
            // 
            this.textBoxScreenWidth.Location = new System.Drawing.Point(7, 152);
            this.textBoxScreenWidth.Name = "textBoxScreenWidth";
            this.textBoxScreenWidth.Size = new System.Drawing.Size(80, 22);
            this.textBoxScreenWidth.TabIndex = 41;
            // 
            // textBoxScreenOffX
            // 
            this.textBoxScreenOffX.Location = new System.Drawing.Point(107, 152);
            this.textBoxScreenOffX.Name = "textBoxScreenOffX";
            this.textBoxScreenOffX.Size = new System.Drawing.Size(40, 22);
            this.textBoxScreenOffX.TabIndex = 43;
            // 
            // labelSettingsScreenOffX
            // 
            this.labelSettingsScreenOffX.AutoSize = true;
            this.labelSettingsScreenOffX.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsScreenOffX.Location = new System.Drawing.Point(107, 137);
            this.labelSettingsScreenOffX.Name = "labelSettingsScreenOffX";
            this.labelSettingsScreenOffX.Size = new System.Drawing.Size(45, 13);
            this.labelSettingsScreenOffX.TabIndex = 49;
            this.labelSettingsScreenOffX.Text = "Offset X";
            this.labelSettingsScreenOffX.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelSettingsScreenOffY
            // 
            this.labelSettingsScreenOffY.AutoSize = true;
            this.labelSettingsScreenOffY.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsScreenOffY.Location = new System.Drawing.Point(107, 175);
            this.labelSettingsScreenOffY.Name = "labelSettingsScreenOffY";
            this.labelSettingsScreenOffY.Size = new System.Drawing.Size(45, 13);
            this.labelSettingsScreenOffY.TabIndex = 50;
            this.labelSettingsScreenOffY.Text = "Offset Y";
            this.labelSettingsScreenOffY.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelSettingsScreenY
            // 
            this.labelSettingsScreenY.AutoSize = true;
            this.labelSettingsScreenY.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsScreenY.Location = new System.Drawing.Point(7, 175);
            this.labelSettingsScreenY.Name = "labelSettingsScreenY";
            this.labelSettingsScreenY.Size = new System.Drawing.Size(38, 13);
            this.labelSettingsScreenY.TabIndex = 51;
            this.labelSettingsScreenY.Text = "Height";
            this.labelSettingsScreenY.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelSettingsScreenW
            // 
            this.labelSettingsScreenW.AutoSize = true;
            this.labelSettingsScreenW.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsScreenW.Location = new System.Drawing.Point(7, 137);
            this.labelSettingsScreenW.Name = "labelSettingsScreenW";
            this.labelSettingsScreenW.Size = new System.Drawing.Size(35, 13);
            this.labelSettingsScreenW.TabIndex = 48;
            this.labelSettingsScreenW.Text = "Width";
            this.labelSettingsScreenW.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboSettingsDisplay
            // 
            this.comboSettingsDisplay.FormattingEnabled = true;
            this.comboSettingsDisplay.Location = new System.Drawing.Point(5, 18);
            this.comboSettingsDisplay.Name = "comboSettingsDisplay";
            this.comboSettingsDisplay.Size = new System.Drawing.Size(372, 24);
            this.comboSettingsDisplay.TabIndex = 20;
            this.comboSettingsDisplay.SelectedIndexChanged += new System.EventHandler(this.comboSettingsDisplay_SelectedIndexChanged);
            // 
            // MPDisplayConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(927, 442);
            this.Controls.Add(this.groupSettingsScreen);
            this.Controls.Add(this.button_Main_Save);
            this.Controls.Add(this.button_Main_Cancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupSettingsGUI);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MPDisplayConfig";
            this.Text = "MPDisplayConfig";
            this.groupSettingsGUI.ResumeLayout(false);
            this.groupSettingsGUI.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_WindowTimeout)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_ScreenSaverTimeout)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_TextScrollDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LMS_TextScrollSpeed)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtbx_PS_PortNumber)).EndInit();
            this.groupSettingsScreen.ResumeLayout(false);
            this.groupboxbright.ResumeLayout(false);
            this.groupboxbright.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_SS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Video)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Night)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SBValue_Day)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion GUI Settings
        #endregion Settings setup
    }
}
