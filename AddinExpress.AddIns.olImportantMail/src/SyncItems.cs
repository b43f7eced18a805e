/*
 * Keeps a list of handled messages and a last-check time for each top-level Outlook folder, and
 * writes both to one XML file whose folder is worked out again on every access. Load fills the two
 * lists from the file. Add, Remove and Contains change or query the message list. The sync-time
 * methods move a folder's time forward, drop its messages received before the minute preceding
 * that time, and then call Save. Save rewrites the whole file from memory, so changes to the lists
 * are kept only after a method that calls Save has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.AddIns.olImportantMail
{
    public class SyncItems
    {
        /// <summary>
        /// All SyncItems
        /// </summary>
        public System.Collections.Generic.List<SyncItem> Items;
        /// <summary>
        /// All SyncTimes
        /// </summary>
        public System.Collections.Generic.List<SyncTime> SyncTimes;

        /// <summary>
        /// Returns true when both values fall in the same calendar minute. Seconds, milliseconds
        /// and DateTimeKind are ignored, so 10:04:01 and 10:04:59 on the same day match.
        /// </summary>
        private bool isOneMinute(DateTime time1, DateTime time2)
        {
            if (time1.Minute == time2.Minute && time1.Hour == time2.Hour &&
                time1.Day == time2.Day && time1.Month == time2.Month &&
                time1.Year == time2.Year)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Class contains SyncItems and also SyncItems operations. 
        /// Class operations are the followings: Load, Save as xml
        /// Add new SyncItem, Remove a sync. item
        /// </summary>

        #region Constructor, Destructor

        
        /// <summary>
        /// Constructor
        /// </summary>
        public SyncItems()
        {

            // Both lists start empty and stay non-null, so the loops in the other methods never
            // need a null check.
            Items = new System.Collections.Generic.List<SyncItem>();
            SyncTimes = new System.Collections.Generic.List<SyncTime>();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the directory full path, where the sync file will be stored
        /// </summary>

        private string DirectoryName
        {
            // Worked out on every read, so a changed or deleted configured folder takes effect on
            // the next file access without rebuilding this object.
            get
            {
                string s;
                s = "";

                // The configured path is used only if it is set, not empty, and already exists. A
                // configured folder that is missing is never created here; the code falls back to
                // the default instead.
                if (AddinModule.CurrentInstance.Reg != null && AddinModule.CurrentInstance.Reg.TasksPath != null &&
                    AddinModule.CurrentInstance.Reg.TasksPath != String.Empty &&
                    System.IO.Directory.Exists(AddinModule.CurrentInstance.Reg.TasksPath))
                {
                    s = AddinModule.CurrentInstance.Reg.TasksPath;
                }

                if (s == string.Empty || s == null)
                {
                    // The fallback is the per-user roaming application data folder plus two fixed
                    // subfolders, for example ...\AppData\Roaming\Add-in Express\Important Mail
                    // Alert for Microsoft Outlook.
                    s = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Add-in Express");
                    s = Path.Combine(s, "Important Mail Alert for Microsoft Outlook");
                }
                return s;
            }
        }

        private string FileName
        {
            // Follows DirectoryName, so the file moves whenever the configured folder changes or
            // stops existing.
            get { return Path.Combine(this.DirectoryName, "latestsync.xml"); }
        }



        #endregion

        #region File operations


        /// <summary>
        /// Check file, so if the directory doesn't exist
        /// It will be developed
        /// if also the file doesn't exist,
        /// it will be generated as well.
        /// </summary>
        private bool CheckFile()
        {
            // Any exception while creating the folder or the file is caught and turned into false.
            // Callers then skip their work without any error being raised.
            try
            {
                if (!Directory.Exists(this.DirectoryName))
                {
                    Directory.CreateDirectory(this.DirectoryName);
                }

                if (!File.Exists(this.FileName))
                {
                    // A new file holds only the XML declaration and an empty root element, which
                    // Load reads as no sync times and no items.
                    System.Xml.XmlDocument ndoc = new System.Xml.XmlDocument();
                    XmlDeclaration xmldecl;
                    xmldecl = ndoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    XmlElement elem;
                    elem = ndoc.CreateElement("SyncDetails");
                    ndoc.AppendChild(elem);
                    ndoc.InsertBefore(xmldecl, elem);
                    ndoc.Save(this.FileName);
                    // Checks again after saving, so a save that reports no error but leaves no
                    // file still returns false.
                    if (!File.Exists(this.FileName))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Load sync details from file.
        /// </summary>
        public void Load()
        {
            // The item list is emptied first, so after Load it holds exactly the items in the
            // file. SyncTimes is not emptied here, and entries read from the file are appended to
            // whatever it already holds.
            Items.Clear();

            if (this.CheckFile())
            {
                XmlDocument ndoc = new XmlDocument();
                if (ndoc != null)
                {
                    // With no resolver, the parser does not fetch external DTDs or entities that
                    // the file refers to.
                    ndoc.XmlResolver = null;

                    // Exceptions from Load, for example malformed XML, and from the Int64
                    // conversions below are not caught in this method. They reach the caller, and
                    // the lists are left partly filled.
                    ndoc.Load(FileName);

                    XmlNode root = ndoc.DocumentElement;
                    // The name of the root element is not checked. Only its child elements named
                    // exactly synctimes and syncitems are read, case-sensitively, and any other
                    // children are skipped.
                    foreach (XmlNode node in root)
                    {
                        if (node.Name == "synctimes")
                        {
                            foreach (XmlNode synctime in node)
                            {
                                SyncTime w = new SyncTime();
                                if (synctime.InnerText != null && synctime.InnerText != string.Empty)
                                {
                                    // The text is the Int64 written by ToBinary in Save, so
                                    // FromBinary restores both the ticks and the DateTimeKind. An
                                    // empty element leaves LatestTime at the value set by the
                                    // SyncTime constructor.
                                    w.LatestTime = DateTime.FromBinary(System.Convert.ToInt64(synctime.InnerText));
                                }
                                if (synctime.Attributes["accountid"] != null)
                                {
                                    w.AccountID = synctime.Attributes["accountid"].Value;
                                }
                                SyncTimes.Add(w);
                                w = null;
                            }
                        }

                        if (node.Name == "syncitems")
                        {
                            foreach (XmlNode syncItem in node)
                            {
                                SyncItem i = new SyncItem();
                                // The EntryID is the element text with surrounding whitespace
                                // trimmed, which guards against indentation added if the file is
                                // edited by hand. Missing attributes leave the matching SyncItem
                                // field at its default.
                                i.EntryID = syncItem.InnerText.Trim();
                                if (syncItem.Attributes["receivedtime"] != null)
                                {
                                    i.ReceivedTime = DateTime.FromBinary(System.Convert.ToInt64(syncItem.Attributes["receivedtime"].Value));
                                }
                                if (syncItem.Attributes["sendersubj"] != null)
                                {
                                    i.SenderSubject = syncItem.Attributes["sendersubj"].Value;
                                }
                                if (syncItem.Attributes["accountid"] != null)
                                {
                                    i.AccountID = syncItem.Attributes["accountid"].Value;
                                }
                                Items.Add(i);
                                i = null;
                            } 
                        }
                    }

                    root = null;
                    ndoc = null;
                }

            }
        }


        /// <summary>
        /// Save the sync Items
        /// </summary>
        public void Save()
        {
            // If the folder or file cannot be prepared, nothing is written and no error is raised.
            if (this.CheckFile())
            {
                XmlDocument ndoc = new XmlDocument();
                if (ndoc != null)
                {

                    XmlDeclaration xmldecl;
                    xmldecl = ndoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    // The document is rebuilt from the in-memory lists and replaces the whole
                    // file. Sync times are written before items, and Load reads them back by
                    // element name, not by order.
                    XmlElement elem = ndoc.CreateElement("syncdetails");
                    ndoc.AppendChild(elem);

                    XmlElement root = ndoc.CreateElement("synctimes");

                    foreach (SyncTime s in this.SyncTimes)
                    {
                        XmlElement snode = ndoc.CreateElement("synctime");
                        XmlAttribute at;
                        at = ndoc.CreateAttribute("accountid");
                        at.Value = s.AccountID;
                        snode.Attributes.Append(at);
                        // ToBinary keeps the DateTimeKind, so a Local time still comes back as
                        // Local after a Load.
                        snode.InnerText = s.LatestTime.ToBinary().ToString();
                        root.AppendChild(snode);
                    }

                    elem.AppendChild(root);

                    root = ndoc.CreateElement("syncitems");

                    foreach (SyncItem i in this.Items)
                    {

                        XmlElement node = ndoc.CreateElement("item");

                        XmlAttribute attr;
                        attr = ndoc.CreateAttribute("receivedtime");
                        attr.Value = i.ReceivedTime.ToBinary().ToString();
                        node.Attributes.Append(attr);
                        attr = ndoc.CreateAttribute("accountid");
                        attr.Value = i.AccountID;
                        node.Attributes.Append(attr);
                        attr = ndoc.CreateAttribute("sendersubj");
                        attr.Value = i.SenderSubject;
                        node.Attributes.Append(attr);

                        // The EntryID goes in the element text and the other fields go in
                        // attributes, the same layout Load expects.
                        node.InnerText = i.EntryID;
                        root.AppendChild(node);
                    }
                   


                    elem.AppendChild(root);
                   
                    ndoc.InsertBefore(xmldecl, elem);
                    ndoc.Save(this.FileName);
                    ndoc = null;
                }
            }
        }

        #endregion

        #region Item operations

        /// <summary>
        /// Checks if the sync item is already in the sync file
        /// </summary>
        public bool Contains(SyncItem ItemTo)
        {
            // Delegates to the field-based overload, so both overloads match in the same way.
            return Contains(ItemTo.EntryID, ItemTo.SenderSubject, ItemTo.ReceivedTime);

        }

        /// <summary>
        /// Checks if the sync item is already in the sync file
        /// </summary>
       
        public bool Contains(string entryID, string senderSubject, DateTime receivedTime)
        {
            // An item counts as present if its EntryID matches, or if both its received time and
            // its sender/subject text match. The second test still finds a message whose EntryID
            // has changed, for example after it was moved between stores. The first stored item
            // that matches either test ends the search.
            foreach (SyncItem i in this.Items)
            {
                if (i.EntryID == entryID)
                {
                    return true;
                }
                if (receivedTime == i.ReceivedTime && 
                    senderSubject == i.SenderSubject)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Add 
        /// </summary>
        /// <param name="ItemToAdd"></param>
        public void Add(SyncItem ItemToAdd)
        {

            // Uses the two-way match above, so a message with a new EntryID but the same time and
            // sender/subject is not added again.
            if (!this.Contains(ItemToAdd))
            {
                this.Items.Add(ItemToAdd);
            }
        }

        public void Add(string entryID, DateTime receivedTime, string senderSubject, string accountID)
        {

            
            SyncItem equalSync = new SyncItem(entryID, receivedTime, senderSubject, accountID);
            // This overload checks with List.Contains, which relies on SyncItem's equality. It
            // does not use the EntryID and time/subject match that the other Add uses.
            if (!this.Items.Contains(equalSync))
            {
                this.Items.Add(equalSync);
            }
        }

        public void Remove(SyncItem ItemToRemove)
        {
            if (ItemToRemove != null)
            {
                // Removes by EntryID only. A stored item that matches only on time and
                // sender/subject is not removed.
                Remove(ItemToRemove.EntryID);
            }
        }

        public void Remove(string entryID)
        {
            // Only the first item with this EntryID is removed. The index is saved and the removal
            // happens after the loop, because removing inside the foreach would break the
            // enumeration.
            int found = -1;
            foreach (SyncItem i in this.Items)
            {
                if (i.EntryID == entryID)
                {
                    found = Items.IndexOf(i);
                    break;
                }
            }
            if (found != -1)
            {
                Items.RemoveAt(found);
            }
            
        }

        /// <summary>
        /// The cutoff is moved one minute earlier and back to the start of that minute, where the
        /// next rescan's filter (GetSyncTimeShort) starts, so every item that filter can return is
        /// kept. For a sync time of 10:05:30 the cutoff is 10:04:00: an item at 10:04:00 stays and
        /// one at 10:03:59 is removed. Only items of the given account are affected.
        /// </summary>
        public void RemoveByTime(DateTime dateTime, string accountID)
        {
            
                dateTime = dateTime.AddMinutes(-1).AddTicks(-(dateTime.Ticks % TimeSpan.TicksPerMinute));

                // Matches are gathered first and removed in a second loop, because changing Items
                // while enumerating it would throw.
                List<SyncItem> SyncItemsToRemove = new List<SyncItem>();
                foreach (SyncItem si in Items)
                {
                    if (accountID == si.AccountID && si.ReceivedTime < dateTime)
                    {
                        SyncItemsToRemove.Add(si);
                    }
                }

                foreach (SyncItem si in SyncItemsToRemove)
                {
                    Items.Remove(si);
                }

            
        }

        /// <summary>
        /// Matches on exact account ID. An account without an entry also gets null from
        /// GetTimeByID.
        /// </summary>
        public bool ContainsTime(string accountID)
        {
            foreach (SyncTime i in this.SyncTimes)
            {
                if (i.AccountID == accountID)
                {
                    return true;
                }
            }
            return false;
        }
        

        //SYNC TIME initializing, clears all
        //Also no remove here
        public void InitializeSyncTimesAccounts(DateTime time, _Application OutlookApp)
        {
            // The list is emptied before the null check on OutlookApp. With no application object,
            // the list is left empty in memory and not saved, because the return skips the Save at
            // the end.
            this.SyncTimes.Clear();
            NameSpace n = null;
            Folders mapifolders = null;
            try
            {
                if (OutlookApp == null)
                {
                    return;
                }
                n = OutlookApp.GetNamespace("MAPI");
                if (n != null)
                {
                    mapifolders = n.Folders;
                    int fc = mapifolders.Count;
                    // Outlook collections are indexed from 1, so the loop runs from 1 to Count
                    // inclusive. Each top-level folder, one per open store, gets one SyncTime
                    // keyed by its EntryID, all set to the same time.
                    for (int j = 1; j <= fc; j++)
                    {
                        MAPIFolder f = null;


                        try
                        {

                            f = mapifolders[j];
                            if (f != null)
                            {
                                SyncTime t = new SyncTime();
                                t.AccountID = f.EntryID;
                                t.LatestTime = time;
                                this.SyncTimes.Add(t);
                            }
                        }
                        finally
                        {
                            // Each folder's COM wrapper is released in the loop, even if reading
                            // its EntryID throws, so Outlook references are not held until garbage
                            // collection.
                            if (f != null)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(f);

                            }
                            f = null;
                        }

                    }
                }
            }
            finally
            {
                // The namespace and folder collection are released in an outer finally, which also
                // runs when the method returns early or a folder read throws.
                if (n != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(n);
                }
                n = null;

                if (mapifolders != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(mapifolders);
                }
                mapifolders = null;

            }

            // Writes the new times together with the current item list, since Save always writes
            // both.
            this.Save();
        }

        //Sync times, initialize only for the accounts without a sync time
        public void InitializeSyncTimesAccountsIfEmpty(DateTime time, _Application OutlookApp)
        {
            NameSpace n = null;
            Folders mapifolders = null;
            try
            {
                if (OutlookApp == null)
                {
                    return;
                }
                n = OutlookApp.GetNamespace("MAPI");
                if (n != null)
                {
                    mapifolders = n.Folders;
                    int fc = mapifolders.Count;
                    for (int j = 1; j <= fc; j++)
                    {
                        MAPIFolder f = null;


                        try
                        {

                            f = mapifolders[j];
                            if (f != null)
                            {
                                // Existing entries keep their stored times. Only stores with no
                                // entry yet get the given time, so calling this at each start-up
                                // adds newly opened stores without resetting the others. Entries
                                // for stores that are no longer open are kept.
                                if (!this.ContainsTime(f.EntryID))
                                {
                                    SyncTime t = new SyncTime();
                                    t.AccountID = f.EntryID;
                                    t.LatestTime = time;
                                    this.SyncTimes.Add(t);
                                }
                            }
                        }
                        finally
                        {
                            if (f != null)
                            {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(f);

                            }
                            f = null;
                        }

                    }
                }
            }
            finally
            {
                if (n != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(n);
                }
                n = null;

                if (mapifolders != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(mapifolders);
                }
                mapifolders = null;

            }

            this.Save();
        }

        public void SetSyncTime(DateTime time, string accountID)
        {
            // Only the first entry for the account is updated. If the account has no entry,
            // nothing changes, but the file is still saved.
            foreach (SyncTime st in SyncTimes)
            {
                if (st.AccountID == accountID)
                {

                    st.LatestTime = time;
                    // Pruning inside this loop is allowed because RemoveByTime changes Items, not
                    // the SyncTimes list being enumerated.
                    RemoveByTime(time, accountID);
                    break;
                    
                }
            }
            this.Save();
        }

       
        /// <summary>
        /// Sets the latest times to be time variable, if there are 
        /// items, whose receive time is bigger than the synctimes ones
        /// </summary>

        public void SetSyncTimes()
        {
            // Each account's time moves only forward, to the newest received time among its stored
            // items, and older items are then pruned one minute short of that time.
            DateTime temp;

            foreach (SyncTime st in SyncTimes)
            {
                // For an account with no items this returns DateTime.MinValue plus one day, which
                // is not later than any real sync time, so the account is left as it is.
                temp = GetLatestTimeFromItems(st.AccountID);
                if (temp > st.LatestTime)
                {
                    
                    st.LatestTime = temp;
                    RemoveByTime(temp, st.AccountID);
                }
            }

            this.Save();
        }

        public void SetSyncTimesFromNewCollection(List<SyncItem> ItemsList)
        {
            DateTime temp;
            DateTime bigenough;

            foreach (SyncTime st in SyncTimes)
            {
                // The seed is one year before now. Items older than that are ignored, and a result
                // equal to the seed means the new list had no newer item for this account. For
                // example, with items at 09:10 and 09:40 for an account whose time is 09:30, the
                // time becomes 09:40 and stored items before 09:39 are removed.
                bigenough = DateTime.Now.AddYears(-1);
                temp = GetBiggestTimeFromItems(st.AccountID, ItemsList, bigenough);
                if (temp != bigenough && temp > st.LatestTime)
                {

                    st.LatestTime = temp;
                    RemoveByTime(temp, st.AccountID);
                }
            }

            this.Save();
        }

        public SyncTime GetTimeByID(string accountID)
        {

            // Returns the stored object itself, so changing its LatestTime changes this list
            // directly. The change reaches the file only on the next Save.
            foreach (SyncTime st in SyncTimes)
            {
                if (st.AccountID == accountID)
                {
                    return st;
                }
            }
            return null;
        }

        /// <summary>
        /// Because SyncTime is now - 1minute
        /// This is no problem
        /// </summary>
        /// <param name="accountID"></param>
        /// <returns></returns>
        public string GetSyncTimeShort(string accountID)
        {
            SyncTime t = GetTimeByID(accountID);
            if (t != null)
            {
                // One minute is taken off before formatting, the same margin RemoveByTime uses.
                // The result uses the current culture's short date and short time formats, and it
                // is null for an unknown account.
                DateTime time = t.LatestTime.AddMinutes(-1);
                return time.ToShortDateString() + " " + time.ToShortTimeString();
            }
            return null;
        }

        private DateTime GetLatestTimeFromItems(string accountID)
        {
            DateTime temp;
            // Starts from one day after DateTime.MinValue, so an account without items gets a
            // value that will not win the later-than test in SetSyncTimes.
            temp = DateTime.MinValue.AddDays(1);
            foreach (SyncItem i in Items)
            {
                if (i.AccountID == accountID && temp < i.ReceivedTime)
                {
                    temp = i.ReceivedTime;
                }
            }

            return temp;
        }

        /// <summary>
        /// Returns the earliest received time of the account's items in the given list, or NowTime
        /// itself when no item for that account is earlier.
        /// </summary>
        private DateTime GetSmallestTimeFromItems(string accountID, List<SyncItem> ItemsList, DateTime NowTime)
        {
            DateTime temp;
            temp = NowTime;
            foreach (SyncItem i in ItemsList)
            {
                if (i.AccountID == accountID && temp > i.ReceivedTime)
                {
                    temp = i.ReceivedTime;
                }
            }

            return temp;
        }

        /// <summary>
        /// Returns the latest received time of the account's items in the given list, or NowTime
        /// itself when none is later. Callers compare the result with the value they passed in to
        /// tell whether any item was found.
        /// </summary>
        private DateTime GetBiggestTimeFromItems(string accountID, List<SyncItem> ItemsList, DateTime NowTime)
        {
            DateTime temp;
            temp = NowTime;
            foreach (SyncItem i in ItemsList)
            {
                if (i.AccountID == accountID && temp < i.ReceivedTime)
                {
                    temp = i.ReceivedTime;
                }
            }

            return temp;
        }

       

        #endregion

      
    }
}
