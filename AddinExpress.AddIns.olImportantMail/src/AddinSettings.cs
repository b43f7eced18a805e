/*
 * Keeps the add-in's settings in static fields and persists them to one XML file whose folder is
 * chosen by DirectoryName. CheckFile makes sure the folder and a minimal file with an empty
 * settings root exist, and both Load and Save run it first. Load reads root attributes into the
 * size, location, height and column fields, and reads item child elements into the two string
 * lists. Save rebuilds the whole file from the in-memory fields, so Load must run before any Save
 * or stored entries are replaced by defaults. The excluded-storage helpers change that list and
 * save straight away.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;

namespace AddinExpress.AddIns.olImportantMail {
    public static class AddinSettings {

        /// <summary>
        /// Filled by Load from item elements under autocomplitesource, and written back in list
        /// order by Save.
        /// </summary>
        public static List<string> AutoCompleteCustomSource = new List<string>();
        /// <summary>
        /// Entry IDs of excluded stores, kept free of repeats by AddExcludedStorage and saved under
        /// excludedstorages.
        /// </summary>
        public static List<string> ExcludedStorages = new List<string>(); 

        /// <summary>
        /// Stays at 0 by 0 until Load reads fwidth and fheight.
        /// </summary>
        public static Size FindItemsFormSize = new Size(0, 0);
        public static Point PopupWindowLocation = new Point(0, 0);
        /// <summary>
        /// Kept unless Load finds a maximaziedheight attribute.
        /// </summary>
        public static int OutlookPaneMaximizedHeight = 300;
        /// <summary>
        /// Default column order 0 to 4 is kept for any position attribute missing from the file.
        /// </summary>
        public static int FromColumnPosition = 0;
        public static int SubjectColumnPosition = 1;
        public static int ReceivedColumnPosition = 2;
        public static int FolderColumnPosition = 3;
        public static int RuleColumnPosition = 4;


        /// <summary>
        /// Exact, case-sensitive match through List.Contains.
        /// </summary>
        public static bool ContainsExcludedStorage(string EntryID) {
            if (ExcludedStorages.Contains(EntryID))
                return true;
            return false;
        }

        /// <summary>
        /// A repeated ID is ignored without writing, so the file is rewritten only when the list
        /// really changes.
        /// </summary>
        public static void AddExcludedStorage(string EntryID) {
            if (ContainsExcludedStorage(EntryID))
                return;
            ExcludedStorages.Add(EntryID);
            Save();
        }

        /// <summary>
        /// An ID not in the list returns without saving; otherwise List.Remove drops its first
        /// occurrence and the file is rewritten.
        /// </summary>
        public static void RemoveExcludedStorage(string EntryID) {
            if (!ContainsExcludedStorage(EntryID))
                return;
            ExcludedStorages.Remove(EntryID);
            Save();
        }

        #region Path

        /// <summary>
        /// Recomputed on every read, so a TasksPath change takes effect on the next Load or Save.
        /// </summary>
        internal static string DirectoryName {
            get {
                string sPath = string.Empty;
                // TasksPath on AddinModule.CurrentInstance.Reg is used only when Reg is set, the
                // value is non-empty and the folder already exists; any other case falls through
                // to the default.
                if (AddinModule.CurrentInstance.Reg != null) {
                    if (!string.IsNullOrEmpty(AddinModule.CurrentInstance.Reg.TasksPath)) {
                        if (Directory.Exists(AddinModule.CurrentInstance.Reg.TasksPath)) {
                            sPath = AddinModule.CurrentInstance.Reg.TasksPath;
                        }
                    }
                }

                if (string.IsNullOrEmpty(sPath)) {
                    // Fallback folder under the roaming application-data folder. CheckFile creates
                    // it if it is missing.
                    sPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Add-in Express");
                    sPath = Path.Combine(sPath, "Important Mail Alert for Microsoft Outlook");
                }
                return sPath;
            }
        }

        private static string FileName {
            get {
                return Path.Combine(DirectoryName, "settings.xml");
            }
        }

        #endregion

        #region Load & Save

        /// <summary>
        /// Returns false on any exception, such as a folder that cannot be created or a file that
        /// cannot be written, so callers skip their work quietly and nothing is thrown.
        /// </summary>
        private static bool CheckFile() {
            try {
                if (!Directory.Exists(DirectoryName))
                    Directory.CreateDirectory(DirectoryName);

                // An existing file is never touched here, even if it holds invalid XML. That case
                // surfaces later when Load parses it.
                if (!File.Exists(FileName)) {
                    // Create the XmlDocument
                    XmlDocument aXmlDocument = new XmlDocument();

                    XmlDeclaration xmldecl;
                    xmldecl = aXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);

                    XmlElement aRoot = aXmlDocument.CreateElement("settings");
                    aXmlDocument.AppendChild(aRoot);
                    // The declaration goes in front of the root so that the saved file starts with
                    // it.
                    aXmlDocument.InsertBefore(xmldecl, aRoot);
                    aXmlDocument.Save(FileName);
                    // Checks the write once more so false is returned if Save left no file behind.
                    if (!File.Exists(FileName))
                        return false;
                }
            }
            catch {
                return false;
            }
            return true;
        }

        public static void Load() {
            if (CheckFile()) {
                // The two lists are cleared before reading, so their contents reflect the file alone
                // after Load.
                AutoCompleteCustomSource.Clear();
                ExcludedStorages.Clear();

                XmlDocument aXmlDocument = new XmlDocument();
                if (aXmlDocument != null) {
                    // Not wrapped in a try, so malformed XML throws out of Load.
                    aXmlDocument.Load(FileName);
                    XmlNode aRoot = aXmlDocument.DocumentElement;
                    if (aRoot == null)
                        return;

                    // Size and location fall back to 0 for a missing attribute. For example, a
                    // file holding only fheight="400" gives a size of 0 by 400. A value that is
                    // not an integer makes Convert.ToInt32 throw.
                    int iFindItemsFormSizeWidth = 0;
                    int iFindItemsFormSizeHeight = 0;
                    if (aRoot.Attributes["fwidth"] != null)
                        iFindItemsFormSizeWidth = Convert.ToInt32(aRoot.Attributes["fwidth"].Value);
                    if (aRoot.Attributes["fheight"] != null)
                        iFindItemsFormSizeHeight = Convert.ToInt32(aRoot.Attributes["fheight"].Value);
                    FindItemsFormSize = new Size(iFindItemsFormSizeWidth, iFindItemsFormSizeHeight);

                    int iPopupWindowLocationX = 0;
                    int iPopupWindowLocationY = 0;
                    if (aRoot.Attributes["px"] != null)
                        iPopupWindowLocationX = Convert.ToInt32(aRoot.Attributes["px"].Value);
                    if (aRoot.Attributes["py"] != null)
                        iPopupWindowLocationY = Convert.ToInt32(aRoot.Attributes["py"].Value);
                    PopupWindowLocation = new Point(iPopupWindowLocationX, iPopupWindowLocationY);

                    // Unlike size and location, a missing attribute here leaves the field at its
                    // current value.
                    if (aRoot.Attributes["maximaziedheight"] != null)
                        OutlookPaneMaximizedHeight = Convert.ToInt32(aRoot.Attributes["maximaziedheight"].Value);
                    if (aRoot.Attributes["frompos"] != null)
                        FromColumnPosition = Convert.ToInt32(aRoot.Attributes["frompos"].Value);
                    if (aRoot.Attributes["subjectpos"] != null)
                        SubjectColumnPosition = Convert.ToInt32(aRoot.Attributes["subjectpos"].Value);
                    if (aRoot.Attributes["receivedpos"] != null)
                        ReceivedColumnPosition = Convert.ToInt32(aRoot.Attributes["receivedpos"].Value);
                    if (aRoot.Attributes["folderpos"] != null)
                        FolderColumnPosition = Convert.ToInt32(aRoot.Attributes["folderpos"].Value);
                    if (aRoot.Attributes["rulepos"] != null)
                        RuleColumnPosition = Convert.ToInt32(aRoot.Attributes["rulepos"].Value);

                    // Only direct children named autocomplitesource and excludedstorages are read,
                    // and other elements are ignored. Empty item elements are skipped.
                    foreach (XmlNode aNode in aRoot) {
                        if (aNode.Name == "autocomplitesource") {
                            foreach (XmlNode aSubNode in aNode) {
                                if ((aSubNode.Name == "item") && (aSubNode.InnerText != null) && (aSubNode.InnerText != String.Empty)) {
                                    AutoCompleteCustomSource.Add(aSubNode.InnerText);
                                }
                            }
                        }
                        else if (aNode.Name == "excludedstorages") {
                            foreach (XmlNode aSubNode in aNode) {
                                if ((aSubNode.Name == "item") && (aSubNode.InnerText != null) && (aSubNode.InnerText != String.Empty)) {
                                    ExcludedStorages.Add(aSubNode.InnerText);
                                }
                            }
                        }
                    }

                    aRoot = null;
                    aXmlDocument = null;
                }
            }
        }

        /// <summary>
        /// Builds a fresh document and overwrites the file, so anything in the file that is not
        /// held in these fields is lost.
        /// </summary>
        public static void Save() {
            if (CheckFile()) {
                XmlDocument aXmlDocument = new XmlDocument();
                if (aXmlDocument != null) {
                    XmlDeclaration xmldecl;
                    xmldecl = aXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);

                    XmlElement aRoot = aXmlDocument.CreateElement("settings");

                    XmlAttribute anAttribute;

                    // Attribute names must stay identical to the ones Load reads, including the
                    // spellings maximaziedheight and autocomplitesource. Otherwise saved values
                    // come back as defaults.
                    anAttribute = aXmlDocument.CreateAttribute("fwidth");
                    anAttribute.Value = FindItemsFormSize.Width.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("fheight");
                    anAttribute.Value = FindItemsFormSize.Height.ToString();
                    aRoot.Attributes.Append(anAttribute);

                    anAttribute = aXmlDocument.CreateAttribute("px");
                    anAttribute.Value = PopupWindowLocation.X.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("py");
                    anAttribute.Value = PopupWindowLocation.Y.ToString();
                    aRoot.Attributes.Append(anAttribute);

                    anAttribute = aXmlDocument.CreateAttribute("maximaziedheight");
                    anAttribute.Value = OutlookPaneMaximizedHeight.ToString();
                    aRoot.Attributes.Append(anAttribute);

                    anAttribute = aXmlDocument.CreateAttribute("frompos");
                    anAttribute.Value = FromColumnPosition.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("subjectpos");
                    anAttribute.Value = SubjectColumnPosition.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("receivedpos");
                    anAttribute.Value = ReceivedColumnPosition.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("folderpos");
                    anAttribute.Value = FolderColumnPosition.ToString();
                    aRoot.Attributes.Append(anAttribute);
                    anAttribute = aXmlDocument.CreateAttribute("rulepos");
                    anAttribute.Value = RuleColumnPosition.ToString();
                    aRoot.Attributes.Append(anAttribute);

                    // The root is attached before the children are built, and the declaration is
                    // added last in front of it.
                    aXmlDocument.AppendChild(aRoot);

                    // Written even when the list is empty, giving an empty element that Load reads
                    // as no entries.
                    XmlElement anElement = aXmlDocument.CreateElement("autocomplitesource");
                    foreach (string sEmail in AutoCompleteCustomSource) {
                        XmlElement subNode = aXmlDocument.CreateElement("item");
                        subNode.InnerText = sEmail;
                        anElement.AppendChild(subNode);
                    }
                    aRoot.AppendChild(anElement);

                    anElement = aXmlDocument.CreateElement("excludedstorages");
                    foreach (string sEntryID in ExcludedStorages) {
                        XmlElement subNode = aXmlDocument.CreateElement("item");
                        subNode.InnerText = sEntryID;
                        anElement.AppendChild(subNode);
                    }
                    aRoot.AppendChild(anElement);

                    aXmlDocument.InsertBefore(xmldecl, aRoot);
                    // XmlDocument.Save writes UTF-8, matching the declaration.
                    aXmlDocument.Save(FileName);
                    aXmlDocument = null;
                }
            }
        }

        #endregion
    }
}
