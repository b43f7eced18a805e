/*
 * Keeps the in-memory list of keyword rules and the messages each rule has matched, and persists
 * both to an XML file in a configurable folder. Load rebuilds the list from the file and Save
 * rewrites the whole file from the list, so every method that changes Items saves afterwards. Rule
 * changes also start or stop the add-in's sync component and ask the add-in module to redraw its
 * rules and alerts views. Check handles a new message: it reads the message through the Outlook
 * MAPI namespace, matches it against active rules, records it under the first matching rule and
 * raises the popup with a beep.
 */
using System;
using System.IO;
using System.CodeDom;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using AddinExpress.OL;
using AddinExpress.MSO;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Microsoft.Win32;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.olImportantMail
{
    /// <summary>
    /// 	ImportantTasks
    /// </summary>
    public class ImportantTasks
    {
        /// <summary>
        /// All rules, including cancelled ones that still hold matched messages; every count and
        /// lookup below walks this list, and it is public so callers can read it directly.
        /// </summary>
        public List<ImportantTask> Items;
        /// <summary>
        /// Popup shown on new unread matches; the constructor stores it as given and only
        /// HidePopupWindow checks it for null.
        /// </summary>
        private ImportantPopup PopupForm;

        public ImportantTasks(ImportantPopup popupForm)
        {
            PopupForm = popupForm;
            Items = new List<ImportantTask>();
        }

        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Linear search that returns the first rule with the ID, or null when none has it.
        /// </summary>
        internal ImportantTask GetTaskFromID(int id)
        {
            foreach (ImportantTask Task in Items)
            {
                if (Task.ID == id) return Task;
            }

            return null;
        }

        private string DirectoryName
        {
            get
            {
                string Out = string.Empty;

                // The configured path is used only when it is non-empty and the folder already
                // exists; otherwise a fixed subfolder under the roaming application data folder is
                // used. The property is recomputed on every read, so a changed setting takes
                // effect on the next Load or Save.
                if ((AddinModule.CurrentInstance.Reg != null)
                    && !string.IsNullOrEmpty(AddinModule.CurrentInstance.Reg.TasksPath)
                    && Directory.Exists(AddinModule.CurrentInstance.Reg.TasksPath))
                {
                    Out = AddinModule.CurrentInstance.Reg.TasksPath;
                }

                if (string.IsNullOrEmpty(Out))
                {
                    Out = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Example Vendor");
                    Out = Path.Combine(Out, "Important Mail Alert for Microsoft Outlook");
                }

                return Out;
            }
        }

        private string FileName
        {
            get
            {
                return Path.Combine(DirectoryName, "importanttasks.xml");
            }
        }

        /// <summary>
        /// Makes sure the folder and file exist before Load or Save touches them, creating an empty
        /// document with a settings root when needed. Any exception, such as a refused directory
        /// creation, is swallowed and reported as false, and callers then skip their work.
        /// </summary>
        private bool CheckFile()
        {
            try
            {
                if (!Directory.Exists(DirectoryName))
                {
                    Directory.CreateDirectory(DirectoryName);
                }

                if (!File.Exists(FileName))
                {
                    XmlDocument document = new XmlDocument();
                    XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement xmlElement1 = document.CreateElement("settings");
                    document.AppendChild(xmlElement1);
                    document.InsertBefore(xmlDeclaration, xmlElement1);
                    document.Save(FileName);

                    // Confirms that the save actually produced the file before reporting success.
                    if (!File.Exists(FileName)) return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }


        public void Load()
        {
            // Cleared first, so when CheckFile fails the list is left empty rather than stale.
            Items.Clear();

            if (CheckFile())
            {
                XmlDocument document = new XmlDocument();

                if (document != null)
                {
                    document.Load(FileName);
                    // Only the children of the root are read and the root's name is not checked,
                    // so the settings root written by CheckFile and the tasks root written by Save
                    // load the same way.
                    XmlNode xmlNode1 = document.DocumentElement;

                    foreach (XmlNode xmlNode2 in xmlNode1)
                    {
                        ImportantTask Task = new ImportantTask();

                        // Missing attributes leave the ImportantTask defaults in place. Flags are
                        // stored as integers, so "1" becomes true and "0" false; a non-numeric
                        // value throws out of Load.
                        if (xmlNode2.Attributes["filterstring"] != null) Task.FilterString = xmlNode2.Attributes["filterstring"].Value;
                        if (xmlNode2.Attributes["cancelled"] != null) Task.Cancelled = Convert.ToBoolean(Convert.ToInt32(xmlNode2.Attributes["cancelled"].Value));
                        if (xmlNode2.Attributes["enabled"] != null) Task.Enabled = Convert.ToBoolean(Convert.ToInt32(xmlNode2.Attributes["enabled"].Value));
                        if (xmlNode2.Attributes["id"] != null) Task.ID = Convert.ToInt32(xmlNode2.Attributes["id"].Value);

                        // The rule is added before its items are read; it is the same object, so
                        // items added below still appear in the list.
                        Items.Add(Task);

                        foreach (XmlNode xmlNode3 in xmlNode2)
                        {
                            // Only item children are read and any other child element is ignored.
                            // The message entry ID is the element text, trimmed of surrounding
                            // whitespace.
                            if (xmlNode3.Name == "item")
                            {
                                ImportantItem Item = new ImportantItem();
                                Item.EntryID = xmlNode3.InnerText.Trim();
                                if (xmlNode3.Attributes["from"] != null) Item.From = xmlNode3.Attributes["from"].Value;
                                if (xmlNode3.Attributes["sendername"] != null) Item.SenderName = xmlNode3.Attributes["sendername"].Value;
                                if (xmlNode3.Attributes["subject"] != null) Item.Subject = xmlNode3.Attributes["subject"].Value;
                                // Received time round-trips through DateTime.ToBinary, which keeps
                                // the DateTime kind along with the ticks.
                                if (xmlNode3.Attributes["receivedtime"] != null) Item.ReceivedTime = DateTime.FromBinary(Convert.ToInt64(xmlNode3.Attributes["receivedtime"].Value));
                                if (xmlNode3.Attributes["unread"] != null) Item.Unread = Convert.ToBoolean(Convert.ToInt32(xmlNode3.Attributes["unread"].Value));

                                Task.Items.Add(Item);
                            }
                        }
                    }

                    xmlNode1 = null;
                    document = null;
                }
            }
        }

        /// <summary>
        /// Builds a complete new document from Items and overwrites the file, so anything in the
        /// file not represented in Items is lost. It writes the attributes Load reads, in the same
        /// integer and binary encodings.
        /// </summary>
        public void Save()
        {
            if (CheckFile())
            {
                XmlDocument document = new XmlDocument();

                if (document != null)
                {
                    XmlDeclaration xmlDeclaration = document.CreateXmlDeclaration("1.0", "UTF-8", null);

                    // The root is named tasks here, unlike the settings root CheckFile creates;
                    // Load accepts either.
                    XmlElement xmlElement1 = document.CreateElement("tasks");
                    document.AppendChild(xmlElement1);

                    foreach (ImportantTask Task in Items)
                    {
                        XmlElement xmlElement2 = document.CreateElement("task");
                        XmlAttribute xmlAttribute;

                        xmlAttribute = document.CreateAttribute("id");
                        xmlAttribute.Value = Task.ID.ToString();
                        xmlElement2.Attributes.Append(xmlAttribute);

                        xmlAttribute = document.CreateAttribute("cancelled");
                        xmlAttribute.Value = Convert.ToInt32(Task.Cancelled).ToString();
                        xmlElement2.Attributes.Append(xmlAttribute);

                        xmlAttribute = document.CreateAttribute("enabled");
                        xmlAttribute.Value = Convert.ToInt32(Task.Enabled).ToString();
                        xmlElement2.Attributes.Append(xmlAttribute);

                        xmlAttribute = document.CreateAttribute("filterstring");
                        xmlAttribute.Value = Task.FilterString;
                        xmlElement2.Attributes.Append(xmlAttribute);

                        foreach (ImportantItem Item in Task.Items)
                        {
                            XmlElement xmlElement3 = document.CreateElement("item");

                            xmlAttribute = document.CreateAttribute("from");
                            xmlAttribute.Value = Item.From;
                            xmlElement3.Attributes.Append(xmlAttribute);

                            xmlAttribute = document.CreateAttribute("sendername");
                            xmlAttribute.Value = Item.SenderName;
                            xmlElement3.Attributes.Append(xmlAttribute);

                            xmlAttribute = document.CreateAttribute("subject");
                            xmlAttribute.Value = Item.Subject;
                            xmlElement3.Attributes.Append(xmlAttribute);

                            xmlAttribute = document.CreateAttribute("receivedtime");
                            xmlAttribute.Value = Item.ReceivedTime.ToBinary().ToString();
                            xmlElement3.Attributes.Append(xmlAttribute);

                            xmlAttribute = document.CreateAttribute("unread");
                            xmlAttribute.Value = Convert.ToInt32(Item.Unread).ToString();
                            xmlElement3.Attributes.Append(xmlAttribute);

                            // The entry ID goes in the element text, matching how Load reads it
                            // back.
                            xmlElement3.InnerText = Item.EntryID;
                            xmlElement2.AppendChild(xmlElement3);
                        }

                        xmlElement1.AppendChild(xmlElement2);
                    }

                    // The declaration is inserted ahead of the already built root so it ends up as
                    // the document's first node.
                    document.InsertBefore(xmlDeclaration, xmlElement1);
                    document.Save(FileName);

                    document = null;
                }
            }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Counts rules that are still active; zero means nothing is left to watch and the sync
        /// component can stop.
        /// </summary>
        public int CountNotCancelled
        {
            get
            {
                int Count = 0;

                foreach (ImportantTask Task in Items)
                {
                    if (!Task.Cancelled) Count++;
                }

                return Count;
            }
        }

        /// <summary>
        /// Rules that both take part in Check and justify keeping the sync running.
        /// </summary>
        public int CountNotCancelledAndEnabled
        {
            get
            {
                int Count = 0;

                foreach (ImportantTask Task in Items)
                {
                    if (!Task.Cancelled && Task.Enabled) Count++;
                }

                return Count;
            }
        }

        /// <summary>
        /// Total matched messages across all rules, cancelled ones included, because a cancelled
        /// rule keeps its items until they are removed.
        /// </summary>
        public int FindCount
        {
            get
            {
                int Count = 0;

                foreach (ImportantTask Task in Items)
                {
                    Count = Count + Task.Count;
                }

                return Count;
            }
        }

        /// <summary>
        /// Sum of each rule's unread count; Check compares it before and after adding a message to
        /// decide whether to alert.
        /// </summary>
        public int UnreadCount
        {
            get
            {
                int Count = 0;

                foreach (ImportantTask Task in Items)
                {
                    Count = Count + Task.UnreadCount;
                }

                return Count;
            }
        }

        /// <summary>
        /// Duplicate test used before adding a rule: an exact, case-sensitive filter string
        /// comparison against non-cancelled rules only, so a cancelled rule never blocks re-adding
        /// the same keyword. Because Check matches case-insensitively, "Urgent" and "urgent" can
        /// exist as separate rules.
        /// </summary>
        public bool Contains(ImportantTask task)
        {
            foreach (ImportantTask item in Items)
            {
                if (!item.Cancelled &&
                    item.FilterString == task.FilterString) return true;
            }

            return false;
        }

        /// <summary>
        /// Same test but skipping the rule with IgnoredID, so an edited rule is not counted as a
        /// duplicate of itself.
        /// </summary>
        public bool Contains(ImportantTask task, int IgnoredID)
        {
            foreach (ImportantTask item in Items)
            {
                if (!item.Cancelled &&
                    item.ID != IgnoredID &&
                    item.FilterString == task.FilterString) return true;
            }

            return false;
        }

        /// <summary>
        /// True if any rule, cancelled or not, already holds the message.
        /// </summary>
        public bool Contains(ImportantItem item)
        {
            foreach (ImportantTask Task in Items)
            {
                if (Task.Contains(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check uses this to record a message only once across all rules, whichever rule matched
        /// it first.
        /// </summary>
        public bool Contains(string entryID)
        {
            foreach (ImportantTask Task in Items)
            {
                if (Task.Contains(entryID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both sync helpers reach the component through the add-in module singleton cast to
        /// AddinModule.
        /// </summary>
        private void StartSyncComponent()
        {
            (ADXAddinModule.CurrentInstance as AddinModule).SyncComponent.StartSyncs();
            (ADXAddinModule.CurrentInstance as AddinModule).SyncComponent.StartFirstTimer();
        }

        private void StopSyncComponent()
        {
            (ADXAddinModule.CurrentInstance as AddinModule).SyncComponent.StopSyncs();
        }

        private void StartPrefatorySync()
        {
        }

        /// <summary>
        /// These forwarders ask the add-in module to redraw its rule list, its alert list or the
        /// whole panes.
        /// </summary>
        internal void InvalidateRules()
        {
            AddinModule.CurrentInstance.InvalidateRules();
        }

        internal void InvalidateAlerts()
        {
            AddinModule.CurrentInstance.InvalidateAlerts();
        }

        internal void InvalidatePanes()
        {
            AddinModule.CurrentInstance.InvalidatePanes();
        }

        /// <summary>
        /// Shows the popup only if it is hidden, then repaints it and plays the system beep on
        /// every call, so each new unread match is heard even while the popup is already open.
        /// </summary>
        public void ShowPopupWindow()
        {
            if (!PopupForm.Visible)
            {
                PopupForm.Show();
            }

            PopupForm.Invalidate();
            System.Media.SystemSounds.Beep.Play();
        }

        internal void OpenFindedList()
        {
            // Defaults to not activating the alerts tab.
            OpenFindedList(false);
        }

        internal void OpenFindedList(bool ActivateAlertsTab)
        {
            AddinModule.CurrentInstance.ShowActiveWaitings(true, ActivateAlertsTab);
        }

        internal void RefreshFindPane()
        {
            // Defaults to making the pane visible while refreshing.
            RefreshFindPane(true);
        }

        internal void RefreshFindPane(bool DoVisible)
        {
            AddinModule.CurrentInstance.RefreshActiveWaitings(DoVisible);
        }

        internal void ShowHideRulesTree(bool Show)
        {
            AddinModule.CurrentInstance.ShowHideRulesTree(Show);
        }

        internal void ShowHideAlertsTree(bool Show)
        {
            AddinModule.CurrentInstance.ShowHideAlertsTree(Show);
        }

        internal void HidePopupWindow()
        {
            if (PopupForm != null)
            {
                PopupForm.Visible = false;
            }
        }

        /// <summary>
        /// The next ID is one more than the largest in the list, cancelled rules included; an empty
        /// list gives 1, and IDs 2 and 5 give 6. An ID is reused only after the rule holding the
        /// maximum is removed.
        /// </summary>
        private int GetNewID()
        {
            int Out = 0;

            foreach (ImportantTask item in Items)
            {
                if (item.ID > Out)
                {
                    Out = item.ID;
                }
            }

            return Out + 1;
        }

        /// <summary>
        /// False means a non-cancelled rule with the same filter string already exists. On success
        /// the rule is saved at once, and the sync component is started and the rules tree shown
        /// when at least one active, enabled rule exists.
        /// </summary>
        public bool AddNewTask(string filterString)
        {
            ImportantTask task = new ImportantTask(GetNewID(), filterString);

            if (!this.Contains(task))
            {
                Items.Add(task);
                Save();

                if (CountNotCancelledAndEnabled > 0)
                {
                    StartSyncComponent();
                    ShowHideRulesTree(true);
                }

                InvalidateRules();

                return true;
            }

            return false;
        }

        /// <summary>
        /// The new filter string is assigned before the duplicate test so that the test compares
        /// the new value; only a unique result is saved, and a duplicate gets the old string back.
        /// </summary>
        public bool EditTask(ImportantTask TaskToEdit, string NewFilterString)
        {
            string OldFilterString = TaskToEdit.FilterString;
            TaskToEdit.FilterString = NewFilterString;

            if (!this.Contains(TaskToEdit, TaskToEdit.ID))
            {
                Save();
                return true;
            }

            TaskToEdit.FilterString = OldFilterString;
            return false;
        }

        /// <summary>
        /// Finds the list position by ID rather than by reference, so a different object with the
        /// same ID still removes the stored rule; only the first match is removed.
        /// </summary>
        public void RemoveTask(ImportantTask task)
        {
            int index = -1;
            foreach (ImportantTask item in Items)
            {
                if (item.ID == task.ID)
                {
                    index = Items.IndexOf(item);
                    break;
                }
            }

            if (index != -1)
            {
                Items.RemoveAt(index);
                Save();

                // Stops the sync once no active rule is left.
                if (CountNotCancelled == 0)
                {
                    StopSyncComponent();
                }

                InvalidateRules();
            }
        }

        /// <summary>
        /// Removes a rule only when it is cancelled and has no recorded messages left, which is how
        /// a cancelled rule lingers until its last alert is dismissed. It does not save; CancelTask
        /// and RemoveTaskItem save right after calling it.
        /// </summary>
        public void RemoveCancelledTaskIfEmpty(ImportantTask task)
        {
            int index = -1;
            foreach (ImportantTask item in Items)
            {
                if (item.ID == task.ID && item.Cancelled && item.Count == 0)
                {
                    index = Items.IndexOf(item);
                }
            }

            if (index != -1)
            {
                Items.RemoveAt(index);

                if (CountNotCancelled == 0)
                {
                    StopSyncComponent();
                }
            }
        }

        /// <summary>
        /// Marks every rule with the ID as cancelled, then removes it at once if it has no matches;
        /// otherwise it stays so its alerts remain visible. The rules tree is hidden when no active
        /// rule remains.
        /// </summary>
        public void CancelTask(ImportantTask task)
        {
            foreach (ImportantTask item in Items)
            {
                if (item.ID == task.ID)
                {
                    item.Cancelled = true;
                }
            }

            RemoveCancelledTaskIfEmpty(task);

            Save();

            if (CountNotCancelled == 0)
            {
                ShowHideRulesTree(false);
                StopSyncComponent();
            }

            InvalidateRules();
        }

        /// <summary>
        /// Applies the flag and saves, then starts the sync when enabling leaves an active enabled
        /// rule, or stops it when disabling leaves none.
        /// </summary>
        public void EnableTask(ImportantTask task, bool enabled)
        {
            foreach (ImportantTask item in Items)
            {
                if (item.ID == task.ID)
                {
                    item.Enabled = enabled;
                }
            }

            Save();

            if (enabled && CountNotCancelledAndEnabled > 0)
            {
                StartSyncComponent();
            }
            else if (!enabled && CountNotCancelledAndEnabled == 0)
            {
                StopSyncComponent();
            }
        }

        /// <summary>
        /// Removes the message from the first rule with the ID, drops that rule if it is cancelled
        /// and now empty, and saves. The panes are fully redrawn when no unread messages remain,
        /// otherwise only the alerts; the alerts tree is hidden once no matches are left.
        /// </summary>
        internal void RemoveTaskItem(ImportantTask task, string entryID)
        {
            foreach (ImportantTask item in Items)
            {
                if (item.ID == task.ID)
                {
                    item.RemoveItem(entryID);
                    break;
                }
            }

            RemoveCancelledTaskIfEmpty(task);

            Save();

            if (UnreadCount == 0)
            {
                InvalidatePanes();
            }
            else
            {
                InvalidateAlerts();
            }

            if (FindCount == 0)
            {
                ShowHideAlertsTree(false);
            }
        }

        /// <summary>
        /// Removes the message from every rule that holds it; only the last such rule is considered
        /// for cancelled-and-empty removal.
        /// </summary>
        internal void RemoveTaskItem(string entryID)
        {
            ImportantTask FoundTask = null;

            foreach (ImportantTask item in Items)
            {
                if (item.Contains(entryID))
                {
                    item.RemoveItem(entryID);
                    FoundTask = item;
                }
            }

            if (FoundTask != null)
            {
                RemoveCancelledTaskIfEmpty(FoundTask);
            }

            Save();
            if (UnreadCount == 0)
            {
                InvalidatePanes();
            }
            else
            {
                InvalidateAlerts();
            }
            if (FindCount == 0)
            {
                ShowHideAlertsTree(false);
            }
        }

        /// <summary>
        /// Clears and saves without touching the sync component or the panes.
        /// </summary>
        internal void RemoveAll()
        {
            Items.Clear();
            Save();
        }

        /// <summary>
        /// Passes false as the unread flag, marking the message read in the first rule with the ID;
        /// the file is saved only when that rule exists.
        /// </summary>
        internal void MarkItemAsRead(ImportantTask ParentTask, string entryID)
        {
            foreach (ImportantTask item in Items)
            {
                if (item.ID == ParentTask.ID)
                {
                    item.MarkItemAsRead(entryID, false);
                    Save();
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the given unread state to the message in every rule and always saves, even when
        /// no rule holds it.
        /// </summary>
        internal void MarkItemAsRead(string entryID, bool Unread)
        {
            foreach (ImportantTask item in Items)
            {
                item.MarkItemAsRead(entryID, Unread);
            }

            Save();
        }

        internal bool IsUnreadItem(string entryID)
        {
            foreach (ImportantTask Task in Items)
            {
                if (Task.IsUnreadItem(entryID)) return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the subject, body, sender address and sender name of the stored item, then gives
        /// the item to the first active, enabled rule whose filter string occurs in any of the
        /// four, ignoring case. An empty filter string matches every message, because every string
        /// contains it. A message already recorded under any rule is never added again, and the
        /// method returns right after the first addition.
        /// </summary>
        internal void Check(string entryID)
        {
            Log.AddMessage("ImportantTasks.Check start " + entryID);

            // The Outlook application object belongs to the add-in module and is not released
            // here; only the namespace and the item obtained below are.
            Microsoft.Office.Interop.Outlook._Application outlookApp = (ADXAddinModule.CurrentInstance as AddinModule).OutlookApp;
            NameSpace ns = null;
            object liObj = null;

            try
            {
                ns = outlookApp.GetNamespace("MAPI");

                if (ns != null)
                {
                    liObj = ns.GetItemFromID(entryID, null);

                    if (liObj != null)
                    {
                        // Properties are read by late binding, so any item type exposing Subject,
                        // Body and SenderName works without a cast.
                        string subject = liObj.GetType().InvokeMember("Subject", BindingFlags.GetProperty, null, liObj, new object[] { }).ToString();
                        string body = liObj.GetType().InvokeMember("Body", BindingFlags.GetProperty, null, liObj, new object[] { }).ToString();

                        // ability to search in Sender e-mail address
                        bool Exchange = false;
                        // The as cast yields null for items that are not mail items; the out flag
                        // is not used afterwards.
                        string sender = Utils.GetSenderSMTPAddress(liObj as MailItem, out Exchange);

                        string senderName = liObj.GetType().InvokeMember("SenderName", BindingFlags.GetProperty, null, liObj, new object[] { }).ToString();

                        foreach (ImportantTask task in Items)
                        {
                            if (!task.Cancelled && task.Enabled)
                            {
                                // Both sides go through ToLower, so the comparison follows the
                                // current culture's lowercase rules.
                                if (body.ToLower().Contains(task.FilterString.ToLower()) ||
                                    subject.ToLower().Contains(task.FilterString.ToLower()) ||
                                    sender.ToLower().Contains(task.FilterString.ToLower()) ||
                                    senderName.ToLower().Contains(task.FilterString.ToLower()))
                                {
                                    if (!this.Contains(entryID))
                                    {
                                        // Unread total before adding, compared below to decide on
                                        // the popup.
                                        int BeforeCount = UnreadCount;

                                        // The received time is read only once a match is actually
                                        // being recorded.
                                        DateTime ReceivedTime = Convert.ToDateTime(liObj.GetType().InvokeMember("ReceivedTime",
                                            BindingFlags.GetProperty, null, liObj, new object[] { }));

                                        task.AddNewItem(entryID, sender, senderName, subject, ReceivedTime);

                                        Save();

                                        // A total of exactly 1 means this is the first unread
                                        // match, so the whole panes are redrawn; otherwise
                                        // refreshing the alerts is enough.
                                        if (UnreadCount == 1)
                                        {
                                            InvalidatePanes();
                                        }
                                        else
                                        {
                                            InvalidateAlerts();
                                        }
                                        if (FindCount > 0)
                                        {
                                            ShowHideAlertsTree(true);
                                        }

                                        RefreshFindPane();

                                        // The popup and beep fire only when the addition changed
                                        // the unread total.
                                        if (BeforeCount != UnreadCount)
                                        {
                                            ShowPopupWindow();
                                        }

                                        Log.AddMessage("ImportantTasks.Check added " + entryID + " | " + senderName + " | " + subject);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Releases the COM references on every path, including exceptions and the early
                // return, so the item and namespace are not held until garbage collection.
                if (liObj != null)
                    Marshal.ReleaseComObject(liObj);
                liObj = null;

                if (ns != null)
                    Marshal.ReleaseComObject(ns);
                ns = null;
            }
        }
    }
}
