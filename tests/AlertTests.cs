/*
 * Checks how new mail is matched to rules. Each test starts the add-in over a fresh store with two
 * rules, one on the text "invoice" and one on a sender address. It then writes message files into
 * store folders and pumps the message loop until the module's found count rises. Messages reach
 * the rules through new-mail events, the sync component's rescan, or a direct Check call. The
 * tests expect each message to be alerted once, under the first matching rule, and excluded
 * stores, report messages and disabled or cancelled rules to give no alert.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>New mail matched against the rules, by both detection paths.</summary>
    [Collection("Add-in")]
    public class AlertTests : IDisposable
    {
        private readonly MailStore store = new MailStore();
        private readonly AddinModule module;

        public AlertTests()
        {
            module = store.Start();
            // Order matters: a message matching both rules is expected under "invoice", the rule
            // added first.
            module.Tasks.AddNewTask("invoice");
            module.Tasks.AddNewTask("anna@example.org");
        }

        public void Dispose()
        {
            store.Dispose();
        }

        private ImportantTask Rule(string filter)
        {
            // Single throws if no rule, or more than one, has this filter.
            return module.Tasks.Items.Single(t => t.FilterString == filter);
        }

        /// <summary>Runs the message loop until the client has told of the new mail.</summary>
        private void WaitForAlerts(int count)
        {
            // Polls at most 100 times with 50 ms sleeps, about five seconds, and returns quietly
            // on timeout, so a missed alert shows up in the asserts that follow.
            for (int i = 0; i < 100 && module.Tasks.FindCount < count; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        private string EntryID(string subject, Items inbox = null)
        {
            inbox = inbox ?? store.Inbox;
            // Outlook collections are indexed from 1, so the loop runs from 1 to Count; items that
            // are not mail are skipped, and null comes back when no subject matches.
            for (int i = 1; i <= inbox.Count; i++)
            {
                MailItemClass item = inbox[i] as MailItemClass;
                if (item != null && item.Subject == subject)
                    return item.EntryID;
            }
            return null;
        }

        [Fact]
        public void NewMailBecomesAlertsUnderTheirRulesAndThePopupOpensThem()
        {
            store.Write("Personal Folders/Inbox", "1.eml", "Carl <carl@example.org>", "Invoice 42", DateTime.Now);
            store.Write("Personal Folders/Inbox", "2.eml", "Anna <anna@example.org>", "Lunch", DateTime.Now);
            store.Write("Personal Folders/Inbox", "3.eml", "Dora <dora@example.org>", "Holidays", DateTime.Now);
            // Only two of the three messages match a rule; the third has neither the keyword nor
            // the address.
            WaitForAlerts(2);

            Assert.Equal("Invoice 42", Assert.Single(Rule("invoice").Items).Subject);
            Assert.Equal("Lunch", Assert.Single(Rule("anna@example.org").Items).Subject);
            Assert.Equal(2, module.Tasks.UnreadCount);
            Assert.True(module.PopupWindow.Visible);

            // OnClick is protected, so it is invoked by reflection to act as a click on the popup,
            // which should hide it and open the pane on the Alerts tab.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(module.PopupWindow, new object[] { EventArgs.Empty });
            Assert.False(module.PopupWindow.Visible);
            Assert.True(store.Pane.Visible);
            Assert.Equal(TabPages.Alerts, store.Pane.mainControls.ActivePage);
        }

        [Fact]
        public void EachNewMessageIsAlertedOnceWhicheverPathFindsIt()
        {
            // The first message is dated a minute back and waited for before the second is
            // written, so each is found separately; the closing DoSync rescans and must not add
            // either one again.
            store.Write("Personal Folders/Inbox", "1.eml", "Carl <carl@example.org>", "Invoice 1", DateTime.Now.AddMinutes(-1));
            WaitForAlerts(1);
            store.Write("Personal Folders/Inbox", "2.eml", "Carl <carl@example.org>", "Invoice 2", DateTime.Now);
            WaitForAlerts(2);
            Assert.Equal(2, module.Tasks.FindCount);
            module.SyncComponent.DoSync();

            Assert.Equal(new[] { "Invoice 1", "Invoice 2" }, Rule("invoice").Items.Select(i => i.Subject));
        }

        [Fact]
        public void TheFirstRuleStartsTheTimedRescanOfOtherFolders()
        {
            // The run began with no rules; the constructor added the first.
            store.Write("Personal Folders/Projects", "1.eml", "Carl <carl@example.org>", "Invoice 3", DateTime.Now);
            WaitForAlerts(1);

            Assert.Equal("Invoice 3", Assert.Single(Rule("invoice").Items).Subject);
        }

        [Fact]
        public void ExcludedStoresAndReportsAreSkipped()
        {
            store.Write("Work/Inbox", "1.eml", "Carl <carl@example.org>", "Invoice 1", DateTime.Now.AddHours(-1));
            // The syncs are restarted after the first Work message exists and before that store is
            // excluded; the final assert shows this message gives no alert either.
            module.SyncComponent.StopSyncs();
            module.SyncComponent.StartSyncs();
            string work = module.OutlookApp.Session.Folders[2].EntryID; // stores in name order: Personal Folders, Work
            AddinSettings.AddExcludedStorage(work);
            store.Write("Work/Inbox", "2.eml", "Carl <carl@example.org>", "Invoice 2", DateTime.Now);
            // The new-mail event is raised by hand with the entry ID of the second Work message,
            // found in that store's first folder; the store is now excluded, so nothing may be
            // added.
            module.SyncComponent.OutlookApplication_NewMailEx(EntryID("Invoice 2", module.OutlookApp.Session.Folders[2].Folders[1].Items));
            // The extra header line, ended by its own newline, gives this message a report message
            // class.
            store.Write("Personal Folders/Inbox", "1.eml", "Mail Delivery <postmaster@example.org>", "Undeliverable", DateTime.Now,
                "X-Message-Class: REPORT.IPM.Note.NDR\n");
            store.Write("Personal Folders/Inbox", "3.eml", "Carl <carl@example.org>", "Invoice 4", DateTime.Now);
            WaitForAlerts(1);
            module.SyncComponent.DoSync();

            Assert.Equal("Invoice 4", Assert.Single(Rule("invoice").Items).Subject);
        }

        [Fact]
        public void DisabledAndDeletedRulesMatchNothing()
        {
            store.Write("Personal Folders/Inbox", "1.eml", "Anna <anna@example.org>", "Invoice 5", DateTime.Now);
            // The check is run by hand after the rule changes: the subject matches the disabled
            // rule and the sender matches the cancelled one, so any alert would come from one of
            // them.
            module.Tasks.EnableTask(Rule("invoice"), false);
            module.Tasks.CancelTask(Rule("anna@example.org"));

            module.Tasks.Check(EntryID("Invoice 5"));

            Assert.Equal(0, module.Tasks.FindCount);
        }

        [Fact]
        public void AMessageGoesUnderTheFirstMatchingRuleOnly()
        {
            store.Write("Personal Folders/Inbox", "1.eml", "Anna <anna@example.org>", "Invoice 6", DateTime.Now);

            // Checking the same entry twice must not add it twice, and it stays under the first
            // rule even though the sender also matches the second.
            module.Tasks.Check(EntryID("Invoice 6"));
            module.Tasks.Check(EntryID("Invoice 6"));

            Assert.Single(Rule("invoice").Items);
            Assert.Empty(Rule("anna@example.org").Items);
        }
    }
}
