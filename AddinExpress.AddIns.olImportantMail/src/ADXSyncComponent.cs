/*
 * Detects newly arrived mail and passes each new message's EntryID to the rule checker once. Two
 * paths feed it: Outlook's NewMailEx event, and a rescan that runs on a timer and after each
 * send/receive. The rescan filters every mail folder by ReceivedTime from each store's last sync
 * time. Both paths check and update LatestSyncItems, a persisted record of items already seen, so
 * a message found by both paths is handed on only once. SyncStopped gates both paths, and Tasks
 * must be set through SetFindAttributes before anything is handed on. Outbox folders, excluded
 * stores and unsent items are skipped.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace AddinExpress.AddIns.olImportantMail {
    /// <summary>
    /// Derives from Component so it can sit in a designer container; all runtime setup is skipped
    /// in design mode.
    /// </summary>
    [ComVisible(false)]
    public class ADXSyncComponent : Component {

        /// <summary>
        /// Adding itself to the container means that disposing the container also runs Dispose
        /// here, which stops the timer and releases Outlook references.
        /// </summary>
        public ADXSyncComponent(System.ComponentModel.IContainer container) {
            container.Add(this);
            InitializeComponent();
        }

        public ADXSyncComponent() {
            InitializeComponent();
        }

        #region Private variables
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// GetItemReceivedTime looks items up through this field and Dispose releases it; while it
        /// is null, GetItemReceivedTime returns only its default values.
        /// </summary>
        private Outlook.ApplicationClass OutlookApplicationClass;
        private Outlook._Application OutlookApplication;
        /// <summary>
        /// Replaced by a new empty list at the start of every RestrictAllOutlookFolders call and
        /// filled by RestrictOutlookFolder; DoSync then compares its entries with LatestSyncItems.
        /// </summary>
        private List<SyncItem> NewItemsCollection;
        private List<Outlook.SyncObjectClass> ConnectedSyncObjects;
        /// <summary>
        /// Persisted record of items already handed on, plus per-store sync times; it is loaded
        /// once at startup and disposed in Dispose.
        /// </summary>
        private SyncItems LatestSyncItems;
        /// <summary>
        /// Timer intervals in milliseconds: 4000, then 4001, then 7000 repeated; 11000 is used
        /// after a send/receive and steps up to 33333.
        /// </summary>
        const int TimerIntervalFirst = 4000;
        const int TimerIntervalSecond = 4001;
        const int TimerIntervalThird = 7000;
        const int TimerIntervalSyncsFirst = 11000;
        const int TimerIntervalSyncsLast = 33333;
        /// <summary>
        /// Rule checker supplied by SetFindAttributes; DoReceived calls it, so it must be set
        /// before any item is handed on.
        /// </summary>
        private ImportantTasks Tasks;
        /// <summary>
        /// EntryIDs of outbox folders, collected once during initialization; RestrictOutlookFolders
        /// never scans these.
        /// </summary>
        internal List<string> OutboxFoldersIDs;
        /// <summary>
        /// True only while StartPrefatorySync runs. It lets DoSync run while SyncStopped is set and
        /// keeps DoReceived from calling Tasks, so existing mail is recorded as seen without
        /// alerts.
        /// </summary>
        private bool PrefatorySync;
        #endregion

        /// <summary>
        /// Setup runs in a fixed order: LatestSyncItems is loaded before any sync can read it, and
        /// OutboxFoldersIDs is filled before RestrictOutlookFolders uses it. The timer is created
        /// here but only starts in StartFirstTimer. Syncing begins stopped until StartSyncs runs.
        /// </summary>
        private void InitializeComponent() {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.InitializeComponent");
            this.components = new System.ComponentModel.Container();
            if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime) {
                SyncStopped = true;
                LatestSyncItems = new SyncItems();
                LatestSyncItems.Load();
                OutlookApplication = (AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule).OutlookApp;
                OutlookApplicationClass = OutlookApplication as Outlook.ApplicationClass;
                OutboxFoldersIDs = GetAllOutboxFoldersIDs(OutlookApplication);
                InitializeTimers();
            }
        }

        /// <summary>
        /// Timers are disposed first so that no tick can run DoSync after LatestSyncItems has been
        /// disposed and set to null.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                DisposeTimers();
                if (LatestSyncItems != null) {
                    LatestSyncItems.Dispose();
                    LatestSyncItems = null;
                }
                DisconnectSyncObjects();
                if (OutlookApplicationClass != null) Marshal.ReleaseComObject(OutlookApplicationClass);
                OutlookApplicationClass = null;
                OutlookApplication = null;
            }
            base.Dispose(disposing);
        }

        #region Timers
        /// <summary>
        /// A Windows Forms timer, so each tick, and the rescan it runs, happens on the thread that
        /// owns the message loop.
        /// </summary>
        private Timer TimerFirst; //4000, 4001, 7000, after 11000 until 33333 for sync get stop
        /// <summary>
        /// The step of the interval sequence the timer is on; TimerFirst_Tick works out the next
        /// interval from this field.
        /// </summary>
        int TimerInterval;

        private void InitializeTimers() {
            TimerFirst = new Timer();
            TimerInterval = TimerIntervalFirst;
            TimerFirst.Interval = TimerInterval;
            TimerFirst.Tick += new EventHandler(TimerFirst_Tick);
        }

        public void StartFirstTimer() {
            TimerFirst.Start();
        }

        /// <summary>
        /// Rescans and then advances the interval: 4000 becomes 4001, 4001 and 7000 become 7000,
        /// 11000 becomes 33333, and any other value, 33333 included, is kept. The timer is stopped
        /// and restarted around the change, so the next tick comes a full interval after this
        /// rescan ends. When OutlookApplication is null it returns before Stop, and the timer keeps
        /// ticking at its current interval.
        /// </summary>
        private void TimerFirst_Tick(object sender, EventArgs e) {
            if (OutlookApplication == null) {
                return;
            }
            DoSync(false);
            TimerFirst.Stop();
            if (TimerInterval == TimerIntervalFirst) {
                TimerInterval = TimerIntervalSecond;
            } else {
                if (TimerInterval == TimerIntervalSecond || TimerInterval == TimerIntervalThird) {
                    TimerInterval = TimerIntervalThird;
                } else {
                    if (TimerInterval == TimerIntervalSyncsFirst) {
                        TimerInterval = TimerIntervalSyncsLast;
                    }
                }
            }
            TimerFirst.Interval = TimerInterval;
            TimerFirst.Start();
        }

        private void DisposeTimers() {
            if (TimerFirst != null) {
                TimerFirst.Stop();
                TimerFirst.Dispose();
                TimerFirst = null;
            }
        }

        public void StopTimers() {
            TimerFirst.Stop();
        }
        #endregion

        private bool CheckForNamespace(object Folder) {
            if (Folder is Outlook.NameSpace) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the Parent chain recursively to the object whose parent is the MAPI NameSpace
        /// and returns that object's EntryID. For example, a message in Inbox leads to Inbox, then
        /// the store's root folder, then the NameSpace, so the root folder's EntryID is returned.
        /// That is the same EntryID that the ns.Folders entries in RestrictOutlookFolders carry. It
        /// returns an empty string if that object's EntryID is null. Each parent is released in
        /// finally, but the object passed in is not.
        /// </summary>
        private string GetItemAccountID(object OutlookItem) {
            string result = String.Empty;
            object FolderParent = null;
            try {
                FolderParent = OutlookItem.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, OutlookItem, new object[] { });
                if (CheckForNamespace(FolderParent)) {
                    object EntryID = OutlookItem.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, OutlookItem, new object[] { });
                    if (EntryID != null) {
                        result = EntryID.ToString();
                    }
                } else {
                    result = GetItemAccountID(FolderParent);
                }
            } finally {
                if (FolderParent != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(FolderParent);
                }
                FolderParent = null;
            }
            return result;
        }

        /// <summary>
        /// Looks up one item by EntryID and returns its ReceivedTime, with its subject-plus-sender
        /// key and store ID as out values. It returns DateTime.MinValue and two empty strings when
        /// OutlookApplicationClass is null, the namespace is missing or the item is not found.
        /// Properties are read by late binding, so any item type with these members works; a
        /// non-mail item passes null to GetSenderSMTPAddress through the as cast.
        /// </summary>
        private DateTime GetItemReceivedTime(string entryID, out string SenderSubj, out string AccountID) {
            DateTime result = DateTime.MinValue;
            SenderSubj = string.Empty;
            AccountID = string.Empty;
            Outlook.NameSpace nameSpace = null;
            object OutlookItem = null;
            try {
                if (OutlookApplicationClass != null) {
                    nameSpace = OutlookApplicationClass.GetNamespace("MAPI");
                    if (nameSpace != null) {
                        OutlookItem = nameSpace.GetItemFromID(entryID, null);
                        if (OutlookItem != null) {
                            object rTime = OutlookItem.GetType().InvokeMember("ReceivedTime", BindingFlags.GetProperty, null, OutlookItem, new object[] { });
                            if (rTime != null) {
                                result = Convert.ToDateTime(rTime);
                            }
                            object Subject = OutlookItem.GetType().InvokeMember("Subject", BindingFlags.GetProperty, null, OutlookItem, new object[] { });
                            bool withexceptions;
                            string Sender = Utils.GetSenderSMTPAddress(OutlookItem as Outlook.MailItem, out withexceptions);
                            SenderSubj = GetHashString(Subject, Sender);
                            AccountID = GetItemAccountID(OutlookItem);
                        }
                    }
                }

            } finally {
                if (OutlookItem != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(OutlookItem);
                }
                OutlookItem = null;
                if (nameSpace != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(nameSpace);
                }
                nameSpace = null;
            }
            return result;
        }

        const char NewMailExSplitter = ',';
        /// <summary>
        /// Outlook passes the new items as one comma-separated list of EntryIDs. An item is skipped
        /// when its store is excluded or when LatestSyncItems.Contains reports it for that ID, key
        /// and time. Otherwise it is recorded before DoReceived runs, so a later rescan finds it
        /// already seen. The record is saved once, after the whole list. Nothing happens while
        /// SyncStopped is true.
        /// </summary>
        public void OutlookApplication_NewMailEx(string EntryIDCollection) {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.OutlookApplication_NewMailEx");
            if (!SyncStopped) {
                string[] ids = EntryIDCollection.Split(NewMailExSplitter);
                for (int i = 0; i < ids.Length; i++) {
                    string SenderSubj = string.Empty;
                    string AccountID = string.Empty;
                    DateTime rt = GetItemReceivedTime(ids[i], out SenderSubj, out AccountID);
                    if (!AddinSettings.ContainsExcludedStorage(AccountID)) {
                        if (!LatestSyncItems.Contains(ids[i], SenderSubj, rt)) {
                            LatestSyncItems.Add(new SyncItem(ids[i], rt, SenderSubj, AccountID));
                            DoReceived(ids[i]);
                        }
                    }
                }
                LatestSyncItems.Save();
            }
        }

        /// <summary>
        /// The only call into Tasks.Check. It is skipped during a prefatory sync, so those items
        /// are recorded but never checked.
        /// </summary>
        private void DoReceived(string EntryID) {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.DoReceived " + EntryID);
            if (!PrefatorySync) {
                Tasks.Check(EntryID);
            }
        }

        private void InitializeSyncObjects(Outlook._Application OutlookApp) {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.InitializeSyncObjects");
            ConnectedSyncObjects = new List<Outlook.SyncObjectClass>();
            ConnectedSyncObjects.Clear();
            Outlook.NameSpace ns = null;
            Outlook.SyncObjects sos = null;
            try {
                ns = OutlookApp.Session;
                if (ns != null) {
                    sos = ns.SyncObjects;
                    if (sos != null) {
                        int Count = sos.Count;
                        for (int i = 1; i <= Count; i++) {
                            Outlook.SyncObjectClass so = sos[i] as Outlook.SyncObjectClass;
                            ConnectedSyncObjects.Add(so);
                        }
                    }
                }
            } finally {
                if (sos != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(sos);
                }
                sos = null;
                if (ns != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ns);
                }
                ns = null;
            }

        }

        /// <summary>
        /// Releases each stored sync object and empties the list; it returns at once if the list
        /// was never created.
        /// </summary>
        private void DisconnectSyncObjects() {
            if (ConnectedSyncObjects == null) {
                return;
            }
            int Count = ConnectedSyncObjects.Count;
            for (int i = 0; i < Count; i++) {
                Outlook.SyncObjectClass so = ConnectedSyncObjects[i];
                if (so != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(so);
                }
                so = null;
            }
            ConnectedSyncObjects.Clear();
        }

        /// <summary>
        /// Gate for NewMailEx and DoSync; it starts true and changes only in StartSyncs and
        /// StopSyncs.
        /// </summary>
        private bool SyncStopped = true;
        /// <summary>
        /// Pauses the timed rescan while Outlook's send/receive runs; CurrentSyncObject_SyncEnd
        /// starts the timer again.
        /// </summary>
        public void CurrentSyncObject_SyncStart() {
            StopTimers();
        }

        /// <summary>
        /// Rescans at once after send/receive so that newly downloaded mail is found, then sets the
        /// next tick for 11000 ms; TimerFirst_Tick then steps on from 11000 to 33333.
        /// </summary>
        public void CurrentSyncObject_SyncEnd() {
            if (OutlookApplication == null) {
                return;
            }
            DoSync();
            TimerInterval = TimerIntervalSyncsFirst;
            TimerFirst.Interval = TimerInterval;
            TimerFirst.Start();
        }

        public void DoSync() {
            DoSync(true);
        }

        /// <summary>
        /// Runs when syncing is on or a prefatory sync is under way. RestrictAllOutlookFolders
        /// rebuilds NewItemsCollection, and each entry that LatestSyncItems does not yet contain is
        /// recorded and passed to DoReceived. LatestSyncItems then receives the whole collection
        /// through SetSyncTimesFromNewCollection. GetSyncTimeShort later supplies the start time
        /// for the next scan's filter. If OutlookApplication is null, the collection stays empty
        /// and nothing is handed on.
        /// </summary>
        public void DoSync(bool ChangeDateTime) {
            if (!SyncStopped || PrefatorySync) {
                AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.DoSync start");
                RestrictAllOutlookFolders(OutlookApplication);
                if (NewItemsCollection != null) {
                    int ItemsCount = NewItemsCollection.Count;
                    for (int i = 0; i < ItemsCount; i++) {
                        if (!LatestSyncItems.Contains(NewItemsCollection[i])) {
                            LatestSyncItems.Add(NewItemsCollection[i]);
                            DoReceived(NewItemsCollection[i].EntryID);
                        }
                    }
                    LatestSyncItems.SetSyncTimesFromNewCollection(NewItemsCollection);
                }
                AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.DoSync end");
            }
        }

        /// <summary>
        /// Returns true for any item whose Sent flag is false, and for a sent item whose
        /// ReceivedByName is null or empty. It returns false only when Sent is true and
        /// ReceivedByName has text, and only those items get collected. For example, a draft (Sent
        /// false) is skipped, while a delivered message with a recipient name is kept. An item
        /// without a Sent property throws here, and the exception ends the scan of that folder.
        /// </summary>
        private bool IsSentItem(object Item) {
            bool Sent = (bool)Item.GetType().InvokeMember("Sent", BindingFlags.GetProperty, null, Item, new object[] { });
            object RecNam = Item.GetType().InvokeMember("ReceivedByName", BindingFlags.GetProperty, null, Item, new object[] { });
            if (!Sent || Sent && ((RecNam != null && (RecNam as string) == string.Empty) || RecNam == null)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the duplicate-check key by putting the subject text before the sender address;
        /// for example, "Report" and "sender" give "Reportsender". Subj must not be null.
        /// </summary>
        public string GetHashString(object Subj, string Sender) {
            return Subj.ToString() + Sender;
        }

        /// <summary>
        /// Collects the default Outbox's EntryID, then looks in every top-level store folder for a
        /// direct child with the same name and adds that child's EntryID if it is not already
        /// listed. For example, a second account whose root holds a folder named like the default
        /// Outbox gets that folder listed too. Only direct children of each store root are
        /// compared.
        /// </summary>
        internal static List<string> GetAllOutboxFoldersIDs(Outlook._Application OutlookApp) {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.GetAllOutboxFoldersIDs");
            List<string> result = new List<string>();
            Outlook.NameSpace ns = null;
            Outlook.MAPIFolder Outbox = null;
            Outlook.Folders ofs = null;
            try {
                ns = OutlookApp.GetNamespace("MAPI");
                string OutboxName = string.Empty;
                if (ns != null) {
                    Outbox = ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderOutbox);
                    if (Outbox != null) {
                        OutboxName = Outbox.Name;
                        result.Add(Outbox.EntryID);
                        ofs = ns.Folders;
                        if (ofs != null) {
                            int foldersCount = ofs.Count;
                            Outlook.MAPIFolder f = null;
                            for (int i = 1; i <= foldersCount; i++) {
                                try {
                                    f = ofs[i];
                                    if (f != null) {
                                        Outlook.Folders fs = null;
                                        try {
                                            fs = f.Folders;
                                            if (fs != null) {
                                                Outlook.MAPIFolder subFolder = null;
                                                int innerCount = fs.Count;
                                                for (int j = 1; j <= innerCount; j++) {
                                                    try {
                                                        subFolder = fs[j];
                                                        // The name match is case-sensitive and
                                                        // culture-aware. The break stops after the first
                                                        // match in a store, and the finally block still
                                                        // releases the matched folder.
                                                        if (subFolder != null && String.Compare(subFolder.Name, OutboxName) == 0) {
                                                            if (!result.Contains(subFolder.EntryID)) {
                                                                result.Add(subFolder.EntryID);
                                                            }
                                                            break;
                                                        }
                                                    } finally {
                                                        if (subFolder != null) {
                                                            System.Runtime.InteropServices.Marshal.ReleaseComObject(subFolder);
                                                        }
                                                        subFolder = null;
                                                    }
                                                }
                                            }
                                        } finally {
                                            if (fs != null) {
                                                System.Runtime.InteropServices.Marshal.ReleaseComObject(fs);
                                            }
                                            fs = null;
                                        }
                                    }
                                } finally {
                                    if (f != null) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(f);
                                    }
                                    f = null;
                                }

                            }
                        }
                    }
                }
            } finally {
                if (Outbox != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(Outbox);
                }
                Outbox = null;
                if (ns != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ns);
                }
                ns = null;
                if (ofs != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ofs);
                }
                ofs = null;
            }
            return result;
        }

        /// <summary>
        /// Outlook Restrict filter; RestrictOutlookFolders fills {0} for each store from
        /// LatestSyncItems.GetSyncTimeShort, so only items received at or after that time are
        /// returned.
        /// </summary>
        private const string FilterString = "[ReceivedTime] >= '{0}'";
        /// <summary>
        /// Adds every item in olFolder that matches Filter to NewItemsCollection, then recurses
        /// into its subfolders with the same Filter and FirstStep false, so a whole store shares
        /// its top-level filter. NewItemsCollection must already exist; RestrictAllOutlookFolders
        /// creates it. The restricted items are indexed from 1, as Outlook collections are.
        /// </summary>
        public void RestrictOutlookFolder(Outlook.MAPIFolder olFolder, string Filter) {
            if (olFolder != null) {
                Outlook.Items items = null;
                Outlook.Items bois = null;
                try {
                    items = olFolder.Items;
                    if (items != null) {
                        bois = items.Restrict(Filter);
                        if (bois != null) {
                            int Count = bois.Count;
                            for (int i = 1; i <= Count; i++) {
                                object boi = null;
                                try {
                                    boi = bois[i];
                                    if (boi != null) {
                                        // skip sent items
                                        if (!IsSentItem(boi)) {
                                            string eId = boi.GetType().InvokeMember("EntryID", BindingFlags.GetProperty, null, boi, new object[] { }).ToString();
                                            object rTime = boi.GetType().InvokeMember("ReceivedTime", BindingFlags.GetProperty, null, boi, new object[] { });
                                            object Subj = boi.GetType().InvokeMember("Subject", BindingFlags.GetProperty, null, boi, new object[] { });
                                            bool withexceptions;
                                            string Sender = Utils.GetSenderSMTPAddress(boi as Outlook.MailItem, out withexceptions);
                                            // An item with no ReceivedTime is stored with a time
                                            // of DateTime.MinValue plus one day.
                                            DateTime brt = DateTime.MinValue.AddDays(1);
                                            if (rTime != null) {
                                                brt = Convert.ToDateTime(rTime);
                                            }
                                            NewItemsCollection.Add(new SyncItem(eId, brt, GetHashString(Subj, Sender), GetItemAccountID(boi)));
                                        }
                                    }
                                } finally {
                                    if (boi != null) {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(boi);
                                    }
                                    boi = null;
                                }
                            }
                        }
                    }
                } finally {
                    if (bois != null) {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(bois);
                    }
                    bois = null;
                    if (items != null) {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(items);
                    }
                    items = null;
                }
                Outlook.Folders fs = null;
                try {
                    fs = olFolder.Folders;
                    RestrictOutlookFolders(fs, Filter, false);
                } finally {
                    if (fs != null) {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(fs);
                    }
                    fs = null;
                }
            }
        }

        /// <summary>
        /// The same exclusion check by EntryID applies at every folder level. With FirstStep set,
        /// which happens only for top-level store folders, a new filter is built from that store's
        /// sync time and passed down to all its subfolders. Outbox folders are skipped, and only
        /// folders whose default item type is mail get scanned. Because recursion happens inside
        /// RestrictOutlookFolder, subfolders of a non-mail folder are never visited. Any exception
        /// in a folder, its items or its subfolders is swallowed, and the loop moves on to the next
        /// folder.
        /// </summary>
        private void RestrictOutlookFolders(Outlook.Folders olFolders, string Filter, bool FirstStep) {
            if (olFolders != null) {
                int Count = olFolders.Count;
                for (int i = 1; i <= Count; i++) {
                    Outlook.MAPIFolder olFolder = null;
                    try {
                        olFolder = olFolders[i];
                        if (AddinSettings.ContainsExcludedStorage(olFolder.EntryID)) {
                            continue;
                        }
                        if (FirstStep) {
                            Filter = String.Format(FilterString, LatestSyncItems.GetSyncTimeShort(olFolder.EntryID));
                        }
                        if (OutboxFoldersIDs.Contains(olFolder.EntryID)) {
                            continue;
                        }
                        if (olFolder.DefaultItemType == Outlook.OlItemType.olMailItem) {
                            RestrictOutlookFolder(olFolder, Filter);
                        }
                    } catch {
                    } finally {
                        if (olFolder != null) {
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(olFolder);
                        }
                        olFolder = null;
                    }
                }
            }
        }

        /// <summary>
        /// Every rescan starts from a new empty NewItemsCollection, even when OutlookApp is null,
        /// so DoSync never handles results from an earlier scan again. Errors are swallowed, and
        /// whatever was collected before the error is kept.
        /// </summary>
        private void RestrictAllOutlookFolders(Outlook._Application OutlookApp) {
            Outlook.NameSpace ns = null;
            Outlook.Folders olFolders = null;
            NewItemsCollection = new List<SyncItem>();
            NewItemsCollection.Clear();
            try {
                if (OutlookApp == null) {
                    return;
                }
                ns = OutlookApp.GetNamespace("MAPI");
                if (ns != null) {
                    olFolders = ns.Folders;
                    RestrictOutlookFolders(olFolders, string.Empty, true);
                }
            } catch {
            } finally {
                if (ns != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ns);
                }
                ns = null;
                if (olFolders != null) {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(olFolders);
                }
                olFolders = null;
            }
        }

        /// <summary>
        /// Stores the rule set. With at least one rule, it turns syncing on through the IfEmpty
        /// initializer, which leaves saved per-store sync times in place, and starts the timer.
        /// With no rules, both syncing and the timer are left as they were.
        /// </summary>
        internal void SetFindAttributes(ImportantTasks tasks) {
            Tasks = tasks;
            if (Tasks.Count > 0) {
                //start syncs
                StartSyncs(false);
                StartFirstTimer();
            }
        }

        public void StartSyncs() {
            StartSyncs(true);
        }

        /// <summary>
        /// Sync times are set only when syncing goes from stopped to running; calling this again
        /// while running just keeps SyncStopped false. ChangeDateTime true resets every account's
        /// sync time to now through InitializeSyncTimesAccounts, while false calls
        /// InitializeSyncTimesAccountsIfEmpty instead.
        /// </summary>
        public void StartSyncs(bool ChangeDateTime) {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.StartSyncs");
            if (SyncStopped) {
                if (ChangeDateTime) {
                    LatestSyncItems.InitializeSyncTimesAccounts(DateTime.Now, OutlookApplication);
                } else {
                    LatestSyncItems.InitializeSyncTimesAccountsIfEmpty(DateTime.Now, OutlookApplication);
                }
            }
            SyncStopped = false;
        }

        public void StopSyncs() {
            AddinExpress.OL.Log.AddMessage(" #### ADXSyncComponent.StopSyncs");
            SyncStopped = true;
        }

        /// <summary>
        /// Resets sync times to now and runs one DoSync with PrefatorySync set. Matching items go
        /// into LatestSyncItems without reaching Tasks.Check, and this runs even while SyncStopped
        /// is true.
        /// </summary>
        public void StartPrefatorySync() {
            PrefatorySync = true;
            LatestSyncItems.InitializeSyncTimesAccounts(DateTime.Now, OutlookApplication);
            DoSync();
            PrefatorySync = false;
        }

    }
}
