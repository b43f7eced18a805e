/*
 * Gives each test its own store. A fresh folder under HOME, named by a GUID, holds the message
 * files, the add-in's data folder and the log of opened items. The constructor points the registry
 * SettingsPath and the OPENED_LOG variable at that folder and clears FirstStart. Write drops
 * messages into store folders as plain header-and-body files, and Start registers and connects the
 * add-in over a client created on the store folder. Dispose quits that client, removes
 * SettingsPath and the excluded-store list, and deletes the whole folder.
 */
using System;
using System.IO;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace ImportantMail.Tests
{
    /// <summary>
    /// A store folder of the mail client and the add-in started over it, its files and registry
    /// settings kept in a temporary folder.
    /// </summary>
    public class MailStore : IDisposable
    {
        private const string DataKey = @"Software\Sample Vendor\Important Mail Alert";
        /// <summary>
        /// The GUID in N format is 32 hex digits without dashes, giving each store its own folder
        /// name.
        /// </summary>
        private readonly string root = Path.Combine(Environment.GetEnvironmentVariable("HOME"), Guid.NewGuid().ToString("N"));
        public readonly string Folder;
        public AddinModule Module;

        public MailStore()
        {
            Folder = Path.Combine(root, "store");
            // The variable is process-wide, so the most recently created store decides where opens
            // are logged.
            Environment.SetEnvironmentVariable("OPENED_LOG", Path.Combine(root, "opened.log"));
            Directory.CreateDirectory(Path.Combine(root, "data"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.SetValue("SettingsPath", Path.Combine(root, "data"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Ablebits\Important Mail Alert for Microsoft Outlook\Settings"))
                key.SetValue("FirstStart", 0, RegistryValueKind.DWord);
        }

        public void Write(string folder, string name, string from, string subject, DateTime date, string extraHeader = "")
        {
            // The folder argument uses forward slashes, as in Personal Folders/Inbox; the tests
            // read the first part back as the store and the rest as the folder inside it.
            Directory.CreateDirectory(Path.Combine(Folder, folder));
            // Lines end with a bare newline; any extraHeader must end with its own newline, and
            // the blank line after it ends the headers. The date is the UTC time in the RFC 1123
            // ("r") form.
            File.WriteAllText(Path.Combine(Folder, folder, name), "From: " + from + "\nTo: Me <me@example.org>\nSubject: " + subject
                + "\nDate: " + date.ToUniversalTime().ToString("r") + "\n" + extraHeader + "\nHello,\nsee the attachment.\n");
        }

        public AddinModule Start()
        {
            // Registration comes before Connect, which creates the module from the name string
            // over a client on the store folder.
            AddinModule.AddinRegister(typeof(AddinModule));
            return Module = (AddinModule)ADXAddinModule.Connect("olImportantMail.AddinModule", new ApplicationClass(Folder));
        }

        /// <summary>What the help viewer and link opener stand-ins were asked to open.</summary>
        public string[] Opened
        {
            get
            {
                string log = Environment.GetEnvironmentVariable("OPENED_LOG");
                // The sleep gives opens started just before this read time to reach the log.
                System.Threading.Thread.Sleep(300);
                return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
            }
        }

        /// <summary>The add-in's pane, docked in the explorer window.</summary>
        public OutlookPane Pane
        {
            get { return FindPane(((ExplorerClass)Module.OutlookApp.ActiveExplorer()).Window); }
        }

        private static OutlookPane FindPane(System.Windows.Forms.Control parent)
        {
            foreach (System.Windows.Forms.Control c in parent.Controls)
            {
                // The search is depth-first: each child's whole subtree is searched before its
                // next sibling, and the first pane found is returned.
                OutlookPane pane = c as OutlookPane ?? FindPane(c);
                if (pane != null)
                    return pane;
            }
            return null;
        }

        public Items Inbox
        {
            get { return Module.OutlookApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox).Items; }
        }

        public void Dispose()
        {
            // Module is null when Start was never called, and then there is no client to quit.
            if (Module != null)
                ((ApplicationClass)Module.OutlookApp).Quit();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.DeleteValue("SettingsPath");
            // The settings live in statics; the next start loads its own.
            AddinSettings.ExcludedStorages.Clear();
            Directory.Delete(root, true);
        }
    }
}
