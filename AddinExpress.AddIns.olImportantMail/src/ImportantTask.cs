/*
 * Keeps, for each filter task, the list of matching messages and the read state of each one. The
 * EntryID string is the only identity: adds, removes, lookups and read-state changes all compare
 * EntryID with string equality while scanning the list linearly.
 */
using System;
using System.Collections.Generic;

namespace AddinExpress.AddIns.olImportantMail
{
	public class ImportantItem
	{
		public string EntryID;
		public string From;
		public string Subject;
		public string SenderName;
		public DateTime ReceivedTime;
		public bool Unread;

		public ImportantItem() { }

		public ImportantItem(string entryID, string from, string senderName, string subject, DateTime receivedTime)
		{
			EntryID = entryID;
			From = from;
			SenderName = senderName;
			Subject = subject;
			ReceivedTime = receivedTime;
			Unread = true;//new messages always fill in unread
		}

	}

	/// <summary>
	/// Cancelled and Enabled are plain flags stored here; no method in this class checks them.
	/// </summary>
	public class ImportantTask
	{
		public int ID;
		private bool cancelled = false;
		public List<ImportantItem> Items;
		public string FilterString = string.Empty;
		private bool enabled = true;

		public bool Cancelled
		{
			get { return cancelled; }
			set { cancelled = value; }
		}

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public ImportantTask() { Items = new List<ImportantItem>(); }
		public ImportantTask(int id, string filterString)
		{
			Items = new List<ImportantItem>();
			ID = id;
			FilterString = filterString;
		}

		public int Count
		{
			get { return Items.Count; }
		}

		/// <summary>
		/// Recounted on every read by scanning all the items.
		/// </summary>
		public int UnreadCount
		{
			get
			{
				int res = 0;
				foreach (ImportantItem item in Items)
				{
					if(item.Unread) res++;
				}
				return res;
			}
		}

		public bool Contains(ImportantItem item)
		{
			foreach (ImportantItem it in Items)
			{
				if (it.EntryID == item.EntryID)
					return true;
			}
			return false;
		}

		public bool Contains(string entryID)
		{
			foreach (ImportantItem it in Items)
			{
				if (it.EntryID == entryID)
					return true;
			}
			return false;
		}

		/// <summary>
		/// A message whose EntryID is already present is dropped, so the existing entry keeps its
		/// current Unread state and details.
		/// </summary>
		public void AddNewItem(string entryID, string from, string fromName, string subject, DateTime receivedTime)
		{
			ImportantItem item = new ImportantItem(entryID, from, fromName, subject, receivedTime);
			if (!Contains(item))
				Items.Add(item);
		}

		public void RemoveItem(ImportantItem item)
		{
			if (item != null)
				RemoveItem(item.EntryID);
		}

		/// <summary>
		/// Removes at most one entry, the last one whose EntryID matches. An EntryID that is not
		/// present leaves the list unchanged.
		/// </summary>
		public void RemoveItem(string entryID)
		{
			int index = -1;
			foreach (ImportantItem it in Items)
			{
				if (it.EntryID == entryID)
					index = Items.IndexOf(it);
			}
			if (index != -1)
				Items.RemoveAt(index);
		}

		/// <summary>
		/// Despite the name, this sets Unread to the value passed in: false marks the message read,
		/// and true marks it unread again. Only the first match changes, and an EntryID that is not
		/// present is ignored.
		/// </summary>
		internal void MarkItemAsRead(string entryID, bool Unread)
		{
			foreach (ImportantItem it in Items)
			{
				if (it.EntryID == entryID)
				{
					it.Unread = Unread;
					return;
				}
			}
		}

		/// <summary>
		/// Stops at the first matching EntryID, so both an unknown message and a read one give
		/// false.
		/// </summary>
		internal bool IsUnreadItem(string entryID)
		{
			foreach (ImportantItem it in Items)
			{
				if (it.EntryID == entryID)
				{
					if (it.Unread)
						return true;
					else
						break;
				}
			}
			return false;
		}
	}
}
