/*
 * Holds the add-in's shared fixed values: popup colours and sizes, user-facing text templates,
 * data file names, pane layout measurements, registry paths and product details. adxRegistry reads
 * and writes per-user settings under the current user's registry hive. It keeps two keys: a
 * Settings subkey under the path given to its constructor, and a fixed key from
 * Consts.ADXRegistryKey that it creates if it is missing. Several getters write a default value
 * when theirs is absent, so reading a setting can create it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;


namespace AddinExpress.AddIns.olImportantMail {
    /// <summary>
    /// ADX common consts
    /// </summary>
    internal class Consts {

        //colors
        public static System.Drawing.Color PopupCaptionColor = System.Drawing.Color.FromArgb(26, 26, 26);
        /// <summary>
        /// Caption shadow colour for the default popup. The fields named Halloween and NewYear
        /// below form alternative popup colour sets, each with caption, shadow and text colours.
        /// </summary>
        public static System.Drawing.Color PopupCaptionShadowColor = System.Drawing.Color.FromArgb(254, 226, 142);
        public static System.Drawing.Color PopupCaptionColorHalloween = System.Drawing.Color.FromArgb(247, 208, 64);
        public static System.Drawing.Color PopupCaptionShadowColorHalloween = System.Drawing.Color.FromArgb(8, 5, 1);
        public static System.Drawing.Color PopupTextColor = System.Drawing.Color.Black;
        public static System.Drawing.Color PopupTextColorHalloween = System.Drawing.Color.White;
        /// <summary>
        /// The NewYear set is the only one that also defines a text shadow colour.
        /// </summary>
        public static System.Drawing.Color PopupCaptionColorNewYear = System.Drawing.Color.FromArgb(254, 254, 254);
        public static System.Drawing.Color PopupCaptionShadowColorNewYear = System.Drawing.Color.FromArgb(45, 89, 133);
        public static System.Drawing.Color PopupTextColorNewYear = System.Drawing.Color.White;
        public static System.Drawing.Color PopupTextShadowColorNewYear = System.Drawing.Color.FromArgb(47, 95, 144);

        // caption
        public const string TextButtonCancel = "Close";
        // errors
        public const string TextMailItemError = "Can't find mail item";
        // confirmations
        public const string TextConfirmationCancel = "Are you sure you want to delete \"{0}\" rule?";
        /// <summary>
        /// Confirmation prompts: one for the selected rules and one for all rules, with no
        /// placeholders.
        /// </summary>
        public const string TextConfirmationCancelSelected = "Are you sure you want to delete the selected rules?";
        public const string TextConfirmationCancelAll = "Are you sure you want to delete all rules?";
        /// <summary>
        /// Five placeholders for verb, count, plural ending, verb ending and pronoun; for example,
        /// "are", 3, "s", "" and "them" give "There are 3 new messages that meet your criteria,
        /// click here to see them".
        /// </summary>
        public const string TextPopupWindow = "There {0} {1} new message{2} that meet{3} your criteria, click here to see {4}";
        /// <summary>
        /// Both words occur in TextPopupWindow, on either side of its first-line and second-line
        /// boundary.
        /// </summary>
        public const string TextPopupSecondLineStartWith = "criteria";
        public const string TextPopupFirstLineEndsWith = "that";
        /// <summary>
        /// Follows the same pattern as TextPopupWindow: {0} is the verb, {1} the count and {2} the
        /// plural ending of "alert".
        /// </summary>
        public const string TextCloseButtonAlert = "There {0} {1} unread alert{2}, are you sure want to hide this pane?";
        // waitings 
        public const string TextNewWaitingOK = "OK";
        /// <summary>
        /// Message shown when a new rule duplicates an existing one.
        /// </summary>
        public const string TextNewWaitingExists = "The same rule already exists in current rules";
        //add button
        public const string TextNotifyMe = "Alert me when an e-mail with the text \"{0}\" arrives";
        /// ToolTips
        public const string ToolTipCloseTitle = "Close";
        /// <summary>
        /// Tooltip title and text pairs for the pane's close, minimize, maximize, alerts and rules
        /// buttons.
        /// </summary>
        public const string ToolTipCloseText = "Click to close the pane";
        public const string ToolTipMinimizeTitle = "Minimize";
        public const string ToolTipMinimizeText = "Click to minimize the pane";
        public const string ToolTipMaximizeTitle = "Maximize";
        public const string ToolTipMaximizeText = "Click to maximize the pane";
        public const string ToolTipAlertsTitle = "Alerts";
        public const string ToolTipAlertsText = "Click to see the alerts";
        public const string ToolTipRulesTitle = "Rules";
        public const string ToolTipRulesText = "Click to see the rules";
        //no rules
        public const string TextNoRules = "To add a rule, enter the alert text into the field below and click the Add rule button.";
        /// <summary>
        /// Placeholder text for an empty alerts list.
        /// </summary>
        public const string TextNoAlerts = "There are no alerts.";
        //headers
        public const string AlertsCaption = "Alerts";
        /// <summary>
        /// Caption for the rules tab, paired with AlertsCaption above.
        /// </summary>
        public const string RulesCaption = "Rules";
        //pane header links
        public const string AlertsLink = "Alerts: {0}";
        /// <summary>
        /// {0} takes the number of rules shown in the pane header link.
        /// </summary>
        public const string RulesLink = "Rules: {0}";
        // file names
        public const string FileNameTasks = "importanttasks.xml";
        /// <summary>
        /// Names of the XML files for settings and for the latest-sync record; FileNameTasks above
        /// holds the rules.
        /// </summary>
        public const string FileNameSettings = "settings.xml";
        public const string FileNameSynchronization = "latestsync.xml";
        /// <summary>
        /// Names of the skins for the blue, black and silver colour schemes.
        /// </summary>
        public const string OfficeSkinBlueName = "Ixnenex_Blue1";
        public const string OfficeSkinBlackName = "Ixnenex_Black1";
        public const string OfficeSkinSilverName = "Ixnenex_Gray1";
        /// <summary>
        /// Default popup size in pixels is 319 by 80; the Halloween popup is 100 high, including a
        /// 20-pixel caption.
        /// </summary>
        public const int PopupWidth = 319;
        public const int PopupHeight = 80;
        public const int PopupHeightHalloween = 100;
        public const int PopupCaptionHeightHalloween = 20;
        public const int AbleBitsButtonsWidth = 100;
        public const int AbleBitsButtonsHeight = 26;
        /// <summary>
        /// The pane's minimum size is 400 by 300; when minimized it is 32 high, with a 17-pixel
        /// scroll height.
        /// </summary>
        public const int OutlookPaneMinimumHeight = 300;
        public const int OutlookPaneScrollHeight = 17;
        public const int OutlookPaneMinimizedHeight = 32;
        public const int OutlookPaneMinimumWidth = 400;
        public const int HalloweenImageOffset = 125;
        public const int HalloweenImageYellowOffset = 15;
        /// <summary>
        /// Widths and indents for the pane header and its buttons, icon and caption areas.
        /// </summary>
        public const int OutlookPaneButtonsWidth = 28;
        public const int IconRectWidth = 36;
        public const int CaptionRectWidth = 155;
        public const int LinksIndents = 15;
        /// <summary>
        /// Offsets of the tab area and its tree inside the pane.
        /// </summary>
        public const int TabRectangleLeftIndent = 11;
        public const int TabRectangleTopIndent = 40;
        public const int TabTreeIndent = 9;
        public const int TabTreeTopIndent = 11;
        public const int TabRulesAddPaneHeight = 51;
        /// <summary>
        /// Indents and sizes for tree nodes, their icons, check boxes and delete buttons.
        /// </summary>
        public const int NodeTextIndent = 10;
        public const int NodeTextRulesIndent = 4;
        public const int NodeIcoIndent = 8;
        public const int NodeIcoTextIndent = 6;
        public const int NodeIconSize = 16;
        /// <summary>
        /// Tab size; an active tab is TabHeightPlusActive taller.
        /// </summary>
        public const int TabHeight = 27;
        public const int TabWidth = 75;
        public const int TabHeightPlusActive = 10;
        public const int CheckBoxSize = 12;
        public const int DeleteSize = 16;

        /// Registry Key
        public const String ADXRegistryKey = @"Software\Sample Vendor\Important Mail Alert";
        /// <summary>
        /// Settings for a product collection, all turned off or empty here.
        /// </summary>
        public const bool ProductCollection_State = false;
        public const string ProductCollection_StateSuffixName = "";
        public const string ProductCollection_Name = "";

        /// generated license keys prefix
        public const string ProductKeyPrefix = "TLSNO";

        public const string msgErrorProtectedSheet = "";

        /// <summary>
        /// Lookup from a bool to a one-letter suffix: false gives "T" and true gives "R".
        /// </summary>
        public static readonly Dictionary<bool, string> RegSuffixes = new Dictionary<bool, string>() { { false, "T" }, { true, "R" } };

        public const string CompanyName = "Sample Vendor";
        public const string ProductName = "Important Mail Alert for Microsoft Outlook";
        public const string ProductNameShort = "Important Mail Alert";

        public const string ProductMajorVersion = "1";
        public const string ProductMinorVersion = "0";
        public const string ProductBuild = "0.000";
        public const string ProductVersion = ProductMajorVersion + "." + ProductMinorVersion + "." + ProductBuild;

        public const string ProductHomePage = "http://www.vendor.example/outlook-email-alert/index.php?r1=visitsite&r2=ol-important-mail&r3=about";
        public const string ProductBuyPage = "http://www.vendor.example//index.php";
        public const string ProductUnInstall = "";

        public const string SupportMailAddress = "support@vendor.example";
        /// <summary>
        /// Mail request template with {0} for the address, {1} for the subject and {2} for the
        /// body.
        /// </summary>
        public const string SupportEmailRequestURI = "mailto:{0}?subject={1}&body={2}";
        public const string ProductUninstallCode = "{B7EB4C9C-04D8-4C39-9632-0CABAE5F2924}";

        /// <summary>
        /// Two placeholders; the same lines appear in msgNotSupportVersionCollection, which takes
        /// only {0}.
        /// </summary>
        public const string msgNotSupportVersion =
               " Sorry, {0} version {1} does not support your Microsoft Office version." +
               "\n\r" +
               "\n\rPlease go to vendor.example website to check for updates or email to support@vendor.example.";

        public const string msgNotSupportVersionCollection =
               " Sorry, Excel Add-ins Collection version {0} does not support your Microsoft Office version." +
               "\n\r" +
               "\n\rPlease go to vendor.example website to check for updates or email to support@vendor.example.";

        public const string ProtKey = @"Sample Vendor\Important Mail Alert for Outlook";
        public const string ProductLicense = "license.rtf";

        public const string ProductHelpFile = "help.chm";

        /// <summary>
        /// Declared static rather than const, so this message can be assigned at runtime.
        /// </summary>
        internal static string msgAdxThreadError =
               "   The add-in cannot load one of its dlls. " +
               "\n   Please close Outlook and try to reinstall the add-in. " +
               "\n" +
               "\n" +
               "\n   If this does not help, please contact us at: support@vendor.example";

        public const string msgNonActivated = " - NonActivated";
        public const string msgExpired = "trial expired.";
        public const string msgLastDay = "Today is the last day!";
        /// <summary>
        /// {0} takes the number of days left in the trial.
        /// </summary>
        public const string msgHaveDays = "You have {0} day(s) left.";
        public const string msgEvaluation = "This is the evaluation version of {0}.";
        public const string msgInstall = "To uninstall the add-in:";
        /// <summary>
        /// {0} takes the number of trial days left.
        /// </summary>
        public const string trialVersionMessage = "Fully functional trial version: {0} days left";

    }
    /// <summary>
    /// Registry access class
    /// used for save & restore general settings values
    /// </summary>
    public class adxRegistry {
        /// <summary>
        /// The Settings subkey under the constructor's path; it stays null when that path does not
        /// exist.
        /// </summary>
        private Microsoft.Win32.RegistryKey RegKey;

        /// <summary>
        /// Stored as a DWORD of 0 or 1. A missing value reads as true, since Convert.ToInt16(true)
        /// is 1, and reading writes nothing back. Like the pane properties, it is false without
        /// RegKey, and setting it then does nothing.
        /// </summary>
        public bool FirstStart {
            get { return RegKey != null && Convert.ToBoolean(RegKey.GetValue("FirstStart", Convert.ToInt16(true))); }
            set {
                if (RegKey != null)
                    RegKey.SetValue("FirstStart", Convert.ToInt16(value), Microsoft.Win32.RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Fixed per-user key from Consts.ADXRegistryKey, opened for writing or created, so it is
        /// available whenever the constructor succeeds.
        /// </summary>
        private Microsoft.Win32.RegistryKey RegKeyADX;
        /// <summary>
        /// Root is opened writable and only used to open or create its Settings subkey, then closed;
        /// if Root is missing, RegKey stays null and only the RegKeyADX settings work.
        /// </summary>
        public adxRegistry(string ARegistryPath) {
            Microsoft.Win32.RegistryKey Root = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ARegistryPath, true);

            RegKeyADX = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Consts.ADXRegistryKey, true);
            if (RegKeyADX == null) {
                RegKeyADX = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Consts.ADXRegistryKey);
            }
            if (Root != null) {
                RegKey = Root.CreateSubKey("Settings");
                Root.Close();
            }
        }
        /// <summary>
        /// PaneVisible
        /// </summary>
        public bool PaneVisible {
            // A missing value is first written as 1, so a first read returns true. Only a stored 1
            // counts as true; for example, 2 reads as false. A value outside the Int16 range
            // throws OverflowException. Without RegKey it returns false.
            get {
                if (RegKey != null) {
                    object res = RegKey.GetValue("PaneVisible");
                    if (res == null) {
                        RegKey.SetValue("PaneVisible", Convert.ToInt16(true), Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    if (Convert.ToInt16(RegKey.GetValue("PaneVisible")) == 1) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            }
            set {
                if (RegKey != null) {
                    RegKey.SetValue("PaneVisible", Convert.ToInt16(value), Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Same pattern as PaneVisible: defaults to 1 (minimized) on first read, is true only for
        /// 1, and is false when RegKey is null.
        /// </summary>
        public bool PaneMinimized {
            get {
                if (RegKey != null) {
                    object o = RegKey.GetValue("PaneMinimized");
                    if (o == null) {
                        RegKey.SetValue("PaneMinimized", Convert.ToInt16(true), Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    if (Convert.ToInt16(RegKey.GetValue("PaneMinimized")) == 1) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            }
            set {
                if (RegKey != null) {
                    RegKey.SetValue("PaneMinimized", Convert.ToInt16(value), Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Kept in RegKeyADX rather than RegKey. A missing value is written as 0, so it defaults to
        /// false, and only a stored 1 reads as true.
        /// </summary>
        public bool NormalCursor {
            get {
                if (RegKeyADX != null) {
                    object o = RegKeyADX.GetValue("NormalCursor");
                    if (o == null) {
                        RegKeyADX.SetValue("NormalCursor", Convert.ToInt16(false), Microsoft.Win32.RegistryValueKind.DWord);
                    }
                    if (Convert.ToInt16(RegKeyADX.GetValue("NormalCursor")) == 1) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            }
            set {
                if (RegKeyADX != null) {
                    RegKeyADX.SetValue("NormalCursor", Convert.ToInt16(value), Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// TasksPath
        /// </summary>
        public string TasksPath {
            // Uses the registry value named SettingsPath. A missing value is first written as an
            // empty string, and an empty stored path returns String.Empty.
            get {
                if (RegKeyADX != null) {
                    object o = RegKeyADX.GetValue("SettingsPath");
                    if (o == null) {
                        RegKeyADX.SetValue("SettingsPath", string.Empty, Microsoft.Win32.RegistryValueKind.String);
                    }
                    if (!string.IsNullOrEmpty(RegKeyADX.GetValue("SettingsPath").ToString())) {
                        return RegKeyADX.GetValue("SettingsPath").ToString();
                    }
                }
                return string.Empty;
            }
            set {
                if (RegKeyADX != null) {
                    RegKeyADX.SetValue("SettingsPath", value, Microsoft.Win32.RegistryValueKind.String);
                }
            }
        }

        /// <summary>
        /// Casts the raw registry value to Editions. A missing value, a missing key or a failed
        /// cast, which the catch block swallows, all give Editions.None.
        /// </summary>
        public Editions Edition {
            get {
                try {
                    if (RegKeyADX != null) {
                        Object Edition = RegKeyADX.GetValue("Edition");
                        if (Edition != null) {
                            return (Editions)Edition;
                        }
                    }
                } catch { }
                return Editions.None;
            }
        }
    }
}
