/*
 * Stand-in for the mail client's folders, items and address entries over the store folder: a
 * MAPIFolder is a directory, an item an RFC 822 text file (Store.cs).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public class FoldersClass : Folders
    {
        private readonly ApplicationClass app;
        private readonly string[] dirs;

        internal FoldersClass(ApplicationClass application, string parentDir)
        {
            app = application;
            dirs = ApplicationClass.SubFolders(parentDir);
        }

        public int Count { get { return dirs.Length; } }

        /// <summary>A folder by its 1-based position.</summary>
        public MAPIFolder this[object Index] { get { return new MAPIFolderClass(app, dirs[Convert.ToInt32(Index) - 1]); } }
    }

    public class MAPIFolderClass : MAPIFolder
    {
        private readonly ApplicationClass app;
        internal readonly string Dir;

        internal MAPIFolderClass(ApplicationClass application, string dir)
        {
            app = application;
            Dir = dir;
        }

        public string Name { get { return Path.GetFileName(Dir); } }
        public string EntryID { get { return app.ToEntryID(Dir); } }
        public string FolderPath { get { return "\\\\" + Dir.Substring(app.StoreFolder.Length + 1).Replace(Path.DirectorySeparatorChar, '\\'); } }
        public Folders Folders { get { return new FoldersClass(app, Dir); } }
        public Items Items { get { return new ItemsClass(ApplicationClass.Messages(Dir).Select(app.OpenItem).ToList()); } }
        public OlItemType DefaultItemType { get { return OlItemType.olMailItem; } }

        /// <summary>A store's root folder has the NameSpace as its parent.</summary>
        public object Parent
        {
            get
            {
                string parent = Path.GetDirectoryName(Dir);
                return parent == app.StoreFolder ? (object)app.Session : new MAPIFolderClass(app, parent);
            }
        }
    }

    public class ItemsClass : Items
    {
        private static readonly Regex Condition = new Regex(@"^\s*\[ReceivedTime\]\s*>=\s*'([^']*)'\s*$");
        private readonly List<ItemClass> items;

        internal ItemsClass(List<ItemClass> list) { items = list; }

        public int Count { get { return items.Count; } }
        public object this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }

        /// <summary>
        /// The items meeting a "[ReceivedTime] >= 'date time'" condition, the date in the current
        /// culture; any other condition fails as the client's does.
        /// </summary>
        public Items Restrict(string Filter)
        {
            Match match = Condition.Match(Filter ?? string.Empty);
            DateTime time;
            if (!match.Success || !DateTime.TryParse(match.Groups[1].Value, CultureInfo.CurrentCulture, DateTimeStyles.None, out time))
                throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".");
            return new ItemsClass(items.Where(i => i.ReceivedTime >= time).ToList());
        }
    }

    /// <summary>A message file: its headers (folded lines joined) and its body.</summary>
    internal class MessageFile
    {
        internal readonly string FilePath;
        internal readonly string Body;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal MessageFile(string path)
        {
            FilePath = path;
            string text = File.ReadAllText(path).Replace("\r\n", "\n");
            int end = text.IndexOf("\n\n", StringComparison.Ordinal);
            Body = end < 0 ? string.Empty : text.Substring(end + 2).Replace("\n", "\r\n");
            string last = null;
            foreach (string line in (end < 0 ? text : text.Substring(0, end)).Split('\n'))
            {
                int colon = line.IndexOf(':');
                if ((line.StartsWith(" ") || line.StartsWith("\t")) && last != null)
                    headers[last] += " " + line.Trim();
                else if (colon > 0)
                    headers[last = line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
        }

        internal string Header(string name)
        {
            string value;
            return headers.TryGetValue(name, out value) ? value : string.Empty;
        }

        /// <summary>Display name and address of an address header; the name falls back to the address.</summary>
        internal void Address(string name, out string displayName, out string address)
        {
            MailAddress parsed = null;
            try
            {
                parsed = new MailAddress(Header(name));
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
            }
            address = parsed != null ? parsed.Address : Header(name);
            displayName = parsed != null && parsed.DisplayName.Length > 0 ? parsed.DisplayName : address;
        }
    }

    /// <summary>
    /// What every item kind shows through late binding. Outbox items and those carrying
    /// "X-Unsent: 1" are unsent; items outside Outbox and Sent Items were received by the store.
    /// An "X-Exchange-Sender" header makes the sender an Exchange one.
    /// </summary>
    public abstract class ItemClass
    {
        private readonly ApplicationClass app;
        private readonly MessageFile message;

        internal ItemClass(ApplicationClass application, MessageFile file)
        {
            app = application;
            message = file;
        }

        private string FolderName { get { return Path.GetFileName(Path.GetDirectoryName(message.FilePath)); } }

        public string Subject { get { return message.Header("Subject"); } }
        public string Body { get { return message.Body; } }
        public string SenderName { get { string name, address; message.Address("From", out name, out address); return name; } }
        public string SenderEmailType { get { return message.Header("X-Exchange-Sender").Length > 0 ? "EX" : "SMTP"; } }
        public string EntryID { get { return app.ToEntryID(message.FilePath); } }
        public object Parent { get { return new MAPIFolderClass(app, Path.GetDirectoryName(message.FilePath)); } }
        public bool Sent { get { return FolderName != "Outbox" && message.Header("X-Unsent") != "1"; } }

        public string SenderEmailAddress
        {
            get
            {
                string name, address;
                message.Address("From", out name, out address);
                return SenderEmailType == "EX" ? message.Header("X-Exchange-Sender") : address;
            }
        }

        /// <summary>The Date header, or the time the file came into the store.</summary>
        public DateTime ReceivedTime
        {
            get
            {
                DateTimeOffset date;
                if (DateTimeOffset.TryParse(message.Header("Date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return date.LocalDateTime;
                return File.GetLastWriteTime(message.FilePath);
            }
        }

        /// <summary>The receiving store's name for received items, empty for the user's own.</summary>
        public string ReceivedByName
        {
            get
            {
                if (!Sent || FolderName == "Sent Items")
                    return string.Empty;
                string dir = message.FilePath;
                while (Path.GetDirectoryName(dir) != app.StoreFolder)
                    dir = Path.GetDirectoryName(dir);
                return Path.GetFileName(dir);
            }
        }

        /// <summary>The message as the reading pane and the message window show it.</summary>
        internal string Text
        {
            get
            {
                return "From: " + message.Header("From") + "\r\nTo: " + message.Header("To") + "\r\nSubject: " + Subject
                    + "\r\nDate: " + ReceivedTime.ToString("g") + "\r\n\r\n" + Body;
            }
        }

        /// <summary>Opens the message in a window of its own.</summary>
        public void Display(object Modal)
        {
            Form window = new Form { Text = Subject, Size = new Size(640, 480) };
            window.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, BackColor = SystemColors.Window, Text = Text });
            if (Modal is bool && (bool)Modal)
                window.ShowDialog();
            else
                window.Show();
        }
    }

    public class MailItemClass : ItemClass, MailItem
    {
        internal MailItemClass(ApplicationClass application, MessageFile file) : base(application, file) { }
    }

    /// <summary>A delivery report ("X-Message-Class: REPORT...."), not a mail item.</summary>
    public class ReportItemClass : ItemClass
    {
        internal ReportItemClass(ApplicationClass application, MessageFile file) : base(application, file) { }
    }

    public class RecipientClass : Recipient
    {
        private readonly ApplicationClass app;
        private readonly string name;
        internal RecipientClass(ApplicationClass application, string recipientName) { app = application; name = recipientName; }
        public AddressEntry AddressEntry { get { return new AddressEntryClass(app, name); } }
    }

    public class AddressEntryClass : AddressEntry
    {
        private readonly ApplicationClass app;
        private readonly string address;
        internal AddressEntryClass(ApplicationClass application, string entryAddress) { app = application; address = entryAddress; }

        /// <summary>No MAPI session stands behind the stand-in.</summary>
        public object MAPIOBJECT { get { return null; } }

        /// <summary>The Exchange user the address book lists for this address, or null.</summary>
        public ExchangeUser GetExchangeUser()
        {
            string smtp = app.LookUpSmtpAddress(address);
            return smtp == null ? null : new ExchangeUserClass(smtp);
        }
    }

    public class ExchangeUserClass : ExchangeUser
    {
        internal ExchangeUserClass(string smtpAddress) { PrimarySmtpAddress = smtpAddress; }
        public string PrimarySmtpAddress { get; private set; }
    }
}
