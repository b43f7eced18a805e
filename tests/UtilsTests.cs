/*
 * Tests for the Utils lookups against an Inbox holding a plain SMTP message, a message with an
 * Exchange sender header and a non-delivery report. The constructor writes these messages and an
 * address book before starting the add-in, so each test reads the same Inbox.
 */
using System;
using System.IO;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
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
            // This line pairs bob's SMTP address with the same Exchange address that the second
            // message's header carries.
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
            // Inbox is indexed from 1, so this is the Invoice 42 message.
            MailItemClass item = (MailItemClass)Utils.GetMailItemFromEntryID(((MailItemClass)store.Inbox[1]).EntryID);

            Assert.Equal("Invoice 42", item.Subject);
            Assert.Equal("Anna Smith", item.SenderName);
            // A report item's entry ID yields null rather than a mail item.
            Assert.Null(Utils.GetMailItemFromEntryID(((ReportItemClass)store.Inbox[3]).EntryID));
        }

        [Fact]
        public void SenderAddressIsSmtpForSmtpAndExchangeSenders()
        {
            bool exchange;
            Assert.Equal("anna@example.org", Utils.GetSenderSMTPAddress((MailItem)store.Inbox[1], out exchange));
            Assert.False(exchange);
            // The Exchange sender comes back as SMTP, and the out flag reports the Exchange
            // origin.
            Assert.Equal("bob@corp.example", Utils.GetSenderSMTPAddress((MailItem)store.Inbox[2], out exchange));
            Assert.True(exchange);
        }
    }
}
