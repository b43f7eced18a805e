using System;
using System.IO;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>
    /// A store folder of the mail client and the add-in started over it, its files and registry
    /// settings kept in a temporary folder.
    /// </summary>
    public class MailStore : IDisposable
    {
        private const string DataKey = @"Software\Sample Vendor\Important Mail Alert";
        private readonly string root = Path.Combine(Environment.GetEnvironmentVariable("HOME"), Guid.NewGuid().ToString("N"));
        public readonly string Folder;
        public AddinModule Module;

        public MailStore()
        {
            Folder = Path.Combine(root, "store");
            Directory.CreateDirectory(Path.Combine(root, "data"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.SetValue("SettingsPath", Path.Combine(root, "data"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Ablebits\Important Mail Alert for Microsoft Outlook\Settings"))
                key.SetValue("FirstStart", 0, RegistryValueKind.DWord);
        }

        public void Write(string folder, string name, string from, string subject, DateTime date, string extraHeader = "")
        {
            Directory.CreateDirectory(Path.Combine(Folder, folder));
            File.WriteAllText(Path.Combine(Folder, folder, name), "From: " + from + "\nTo: Me <me@example.org>\nSubject: " + subject
                + "\nDate: " + date.ToUniversalTime().ToString("r") + "\n" + extraHeader + "\nHello,\nsee the attachment.\n");
        }

        public AddinModule Start()
        {
            AddinModule.AddinRegister(typeof(AddinModule));
            return Module = (AddinModule)ADXAddinModule.Connect("olImportantMail.AddinModule", new ApplicationClass(Folder));
        }

        public Items Inbox
        {
            get { return Module.OutlookApp.Session.Folders["Personal Folders"].Folders["Inbox"].Items; }
        }

        public void Dispose()
        {
            if (Module != null)
                Module.Disconnect();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DataKey))
                key.DeleteValue("SettingsPath");
            Directory.Delete(root, true);
        }
    }

    [Collection("Add-in")]
    public class UtilsTests : IDisposable
    {
        private readonly MailStore store = new MailStore();

        public UtilsTests()
        {
            DateTime date = new DateTime(2026, 12, 1, 9, 30, 0);
            store.Write("Personal Folders/Inbox", "1.eml", "Anna Smith <anna@example.org>", "Invoice 42", date);
            store.Write("Personal Folders/Inbox", "2.eml", "Bob Jones <bob@corp.example>", "Plan", date,
                "X-Exchange-Sender: /o=Corp/ou=Exchange Administrative Group/cn=Recipients/cn=bob\n");
            store.Write("Personal Folders/Inbox", "3.eml", "Mail Delivery <postmaster@example.org>", "Undeliverable: Plan", date,
                "X-Message-Class: REPORT.IPM.Note.NDR\n");
            File.WriteAllText(Path.Combine(store.Folder, "addressbook.txt"),
                "bob@corp.example /o=Corp/ou=Exchange Administrative Group/cn=Recipients/cn=bob\n");
            store.Start();
        }

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void MailItemIsFoundByEntryID()
        {
            MailItem item = Utils.GetMailItemFromEntryID(((MailItem)store.Inbox[1]).EntryID);

            Assert.Equal("Invoice 42", item.Subject);
            Assert.Equal("Anna Smith", item.SenderName);
            Assert.Null(Utils.GetMailItemFromEntryID(((ReportItemClass)store.Inbox[3]).EntryID));
            Assert.Null(Utils.GetMailItemFromEntryID("0123"));
        }

        [Fact]
        public void FolderNameIsTheStoreAndFolder()
        {
            Assert.Equal("Personal Folders\\Inbox", Utils.GetMailItemFolderName(((MailItem)store.Inbox[1]).EntryID));
        }

        [Fact]
        public void SenderAddressIsSmtpForSmtpAndExchangeSenders()
        {
            bool exchange;
            Assert.Equal("anna@example.org", Utils.GetSenderSMTPAddress((MailItem)store.Inbox[1], out exchange));
            Assert.False(exchange);
            Assert.Equal("bob@corp.example", Utils.GetSenderSMTPAddress((MailItem)store.Inbox[2], out exchange));
            Assert.True(exchange);
        }
    }
}
