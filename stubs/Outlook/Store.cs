/*
 * Stand-in for the mail client application, working over a store folder on disk: each sub-folder
 * is a store, each of its sub-folders a mail folder and each *.eml file an RFC 822 message
 * (Folders.cs). An EntryID is the hex form of the file's path inside the store folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using HarmonyLib;
using IOPath = System.IO.Path;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void SyncObjectEvents_SyncStartEventHandler();
    public delegate void SyncObjectEvents_SyncEndEventHandler();
    public delegate void SyncObjectEvents_OnErrorEventHandler(int Code, string Description);

    public class ApplicationClass : _Application
    {
        internal readonly string StoreFolder;
        private readonly NameSpaceClass session;
        private readonly Timer mailTimer;
        private HashSet<string> inboxFiles;
        private ExplorerClass explorer;
        private bool quitting;

        /// <summary>
        /// Outlook's ApplicationClass is created with no argument and starts or attaches to the
        /// running client; this one takes the folder to serve as its stores and creates Personal
        /// Folders with Inbox, Outbox and Sent Items where they are missing.
        /// </summary>
        public ApplicationClass(string storeFolder)
        {
            ComRelease.Patch();
            StoreFolder = IOPath.GetFullPath(storeFolder).TrimEnd(IOPath.DirectorySeparatorChar);
            Directory.CreateDirectory(StoreFolder);
            if (SubFolders(StoreFolder).Length == 0)
                Directory.CreateDirectory(IOPath.Combine(StoreFolder, "Personal Folders"));
            foreach (string store in SubFolders(StoreFolder))
                foreach (string name in new[] { "Inbox", "Outbox", "Sent Items" })
                    Directory.CreateDirectory(IOPath.Combine(store, name));
            session = new NameSpaceClass(this);
            inboxFiles = InboxFiles();
            // New mail is looked for on the thread that owns the message loop, so NewMailEx
            // reaches the add-in there.
            mailTimer = new Timer { Interval = 1000 };
            mailTimer.Tick += delegate { CheckNewMail(); };
            mailTimer.Start();
        }

        /// <summary>
        /// Type is ignored here; Outlook supports only "MAPI".
        /// </summary>
        public NameSpace GetNamespace(string Type) { return session; }
        public NameSpace Session { get { return session; } }
        public Microsoft.Office.Core.LanguageSettings LanguageSettings { get { return new LanguageSettingsClass(); } }
        public Explorer ActiveExplorer() { return explorer ?? (explorer = new ExplorerClass(this)); }
        public string Name { get { return "Outlook"; } }
        /// <summary>
        /// A fixed version, whereas Outlook reports the one installed.
        /// </summary>
        public string Version { get { return "14.0.0." + Build; } }
        public string Build { get { return "7015"; } }
        /// <summary>
        /// The folder of this assembly, not of an Outlook installation.
        /// </summary>
        public string Path { get { return IOPath.GetDirectoryName(typeof(ApplicationClass).Assembly.Location); } }
        public string PathSeparator { get { return IOPath.DirectorySeparatorChar.ToString(); } }

        public void Quit()
        {
            if (quitting)
                return;
            quitting = true;
            mailTimer.Dispose();
            ApplicationEvents_11_Event_Quit?.Invoke();
            if (explorer != null)
                explorer.Close();
        }

        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        public event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event_Quit;

        /// <summary>Raises NewMailEx once for the message files that appeared in the Inboxes.</summary>
        internal void CheckNewMail()
        {
            HashSet<string> files = InboxFiles();
            string[] ids = files.Where(f => !inboxFiles.Contains(f)).Select(ToEntryID).ToArray();
            inboxFiles = files;
            if (explorer != null)
                explorer.RefreshItems();
            if (ids.Length > 0)
                NewMailEx?.Invoke(string.Join(",", ids));
        }

        /// <summary>Sending moves each store's Outbox messages to its Sent Items.</summary>
        internal void SendOutbox()
        {
            foreach (string store in SubFolders(StoreFolder))
                foreach (string file in Messages(IOPath.Combine(store, "Outbox")))
                    File.Move(file, IOPath.Combine(store, "Sent Items", IOPath.GetFileName(file)));
        }

        private HashSet<string> InboxFiles()
        {
            return new HashSet<string>(SubFolders(StoreFolder).SelectMany(s => Messages(IOPath.Combine(s, "Inbox"))));
        }

        internal static string[] SubFolders(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal).ToArray() : new string[0];
        }

        internal static string[] Messages(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.eml").OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
        }

        internal string ToEntryID(string path)
        {
            return BitConverter.ToString(Encoding.UTF8.GetBytes(path.Substring(StoreFolder.Length + 1))).Replace("-", "");
        }

        /// <summary>The folder or item an EntryID names, or null when there is none.</summary>
        internal object OpenEntry(string entryID)
        {
            if (string.IsNullOrEmpty(entryID) || entryID.Length % 2 != 0)
                return null;
            byte[] bytes = new byte[entryID.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                if (!byte.TryParse(entryID.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                    return null;
            string path = IOPath.Combine(StoreFolder, Encoding.UTF8.GetString(bytes));
            if (Directory.Exists(path))
                return new MAPIFolderClass(this, path);
            return File.Exists(path) ? OpenItem(path) : null;
        }

        internal ItemClass OpenItem(string path)
        {
            MessageFile message = new MessageFile(path);
            if (message.Header("X-Message-Class").StartsWith("REPORT.", StringComparison.OrdinalIgnoreCase))
                return new ReportItemClass(this, message);
            return new MailItemClass(this, message);
        }

        /// <summary>
        /// The SMTP address an Exchange address stands for, from "addressbook.txt" in the store
        /// folder (lines "smtp-address exchange-address"); null when it is not listed.
        /// </summary>
        internal string LookUpSmtpAddress(string exchangeAddress)
        {
            string book = IOPath.Combine(StoreFolder, "addressbook.txt");
            if (!File.Exists(book))
                return null;
            foreach (string line in File.ReadAllLines(book))
            {
                int space = line.IndexOf(' ');
                if (space > 0 && string.Equals(line.Substring(space + 1).Trim(), exchangeAddress, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(0, space);
            }
            return null;
        }
    }

    public class NameSpaceClass : NameSpace
    {
        private readonly ApplicationClass app;
        private readonly SyncObjectsClass syncObjects;

        internal NameSpaceClass(ApplicationClass application)
        {
            app = application;
            syncObjects = new SyncObjectsClass(new SyncObjectClass(application));
        }

        /// <summary>
        /// EntryIDStore is ignored, and an unknown EntryID gives null here; Outlook throws instead.
        /// </summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore) { return app.OpenEntry(EntryIDItem); }
        public Folders Folders { get { return new FoldersClass(app, app.StoreFolder); } }
        public SyncObjects SyncObjects { get { return syncObjects; } }
        public Recipient CreateRecipient(string RecipientName) { return new RecipientClass(app, RecipientName); }

        /// <summary>The default folders are those of the first store.</summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            string name = FolderType.ToString().Substring("olFolder".Length);
            string dir = IOPath.Combine(ApplicationClass.SubFolders(app.StoreFolder)[0], name);
            Directory.CreateDirectory(dir);
            return new MAPIFolderClass(app, dir);
        }
    }

    public class SyncObjectsClass : SyncObjects
    {
        private readonly SyncObjectClass[] items;
        internal SyncObjectsClass(params SyncObjectClass[] syncObjects) { items = syncObjects; }
        public int Count { get { return items.Length; } }
        public SyncObject this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }
    }

    public class SyncObjectClass : SyncObject
    {
        private readonly ApplicationClass app;
        internal SyncObjectClass(ApplicationClass application) { app = application; }

        /// <summary>A Send/Receive: sends the Outboxes, then takes in the mail that arrived.</summary>
        public void Start()
        {
            // Runs the whole Send/Receive before returning, with SyncStart and SyncEnd raised
            // inside this call; in Outlook, Start returns at once and the events follow as the
            // synchronization proceeds.
            SyncStart?.Invoke();
            try
            {
                app.SendOutbox();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                OnError?.Invoke(e.HResult, e.Message);
            }
            app.CheckNewMail();
            SyncEnd?.Invoke();
        }

        public event SyncObjectEvents_SyncStartEventHandler SyncStart;
        public event SyncObjectEvents_SyncEndEventHandler SyncEnd;
        public event SyncObjectEvents_OnErrorEventHandler OnError;
    }

    public class LanguageSettingsClass : Microsoft.Office.Core.LanguageSettings
    {
        public int get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID Id)
        {
            // The LCIDs come from the .NET installed and current UI cultures, not from Office's
            // language settings, and any Id other than msoLanguageIDInstall is answered with the
            // UI culture.
            return Id == Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall ? CultureInfo.InstalledUICulture.LCID : CultureInfo.CurrentUICulture.LCID;
        }
    }

    /// <summary>
    /// Patched once when an application is created. Marshal.ReleaseComObject throws for objects
    /// that are not COM objects, so it returns 0 for this stand-in's objects and behaves as before
    /// for everything else. Mono never hands a link (mailto:, http:) to the desktop's opener, so a
    /// shell start of a link runs xdg-open with it, as the client's shell association would.
    /// </summary>
    internal static class ComRelease
    {
        private static bool patched;

        internal static void Patch()
        {
            if (patched)
                return;
            patched = true;
            Harmony harmony = new Harmony("Microsoft.Office.Interop.Outlook");
            harmony.Patch(typeof(Marshal).GetMethod("ReleaseComObject"), new HarmonyMethod(typeof(ComRelease), nameof(Prefix)));
            harmony.Patch(AccessTools.Method(typeof(System.Diagnostics.Process), "StartWithShellExecuteEx"), new HarmonyMethod(typeof(ComRelease), nameof(OpenLink)));
        }

        private static bool Prefix(object o, ref int __result)
        {
            if (o == null || o.GetType().Assembly != typeof(ComRelease).Assembly)
                return true;
            __result = 0;
            return false;
        }

        private static bool OpenLink(System.Diagnostics.ProcessStartInfo startInfo, ref bool __result)
        {
            Uri uri;
            if (!Uri.TryCreate(startInfo.FileName, UriKind.Absolute, out uri) || uri.IsFile)
                return true;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + startInfo.FileName + "\"") { UseShellExecute = false }).Dispose();
            __result = false;
            return false;
        }
    }
}
