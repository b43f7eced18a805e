/*
 * One message already handed on by the sync component, and the latest sync time of one store.
 * SyncItems keeps lists of both and writes them to latestsync.xml.
 */
using System;

namespace AddinExpress.AddIns.olImportantMail
{
    public class SyncItem
    {
        public string EntryID = string.Empty;
        public DateTime ReceivedTime;
        /// <summary>
        /// Subject followed by the sender address, as ADXSyncComponent.GetHashString builds it.
        /// </summary>
        public string SenderSubject = string.Empty;
        /// <summary>
        /// EntryID of the store's top-level folder.
        /// </summary>
        public string AccountID = string.Empty;

        public SyncItem()
        {
        }

        public SyncItem(string entryID, DateTime receivedTime, string senderSubject, string accountID)
        {
            EntryID = entryID;
            ReceivedTime = receivedTime;
            SenderSubject = senderSubject;
            AccountID = accountID;
        }
    }

    public class SyncTime
    {
        public string AccountID = string.Empty;
        public DateTime LatestTime = DateTime.Now;
    }
}
