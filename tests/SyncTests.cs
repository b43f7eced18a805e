/*
 * Tests for mail sync, each run against a fresh MailStore that writes .eml messages into named
 * folders and then starts the add-in. They check three things: sync times are recorded for each
 * store, a rescan picks up only new Inbox mail that matches a task, and a removed task item stays
 * removed. Sharing the "Add-in" collection keeps xUnit from running these classes in parallel.
 */
using System;
using System.Linq;
using AddinExpress.AddIns.olImportantMail;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace ImportantMail.Tests
{
    [Collection("Add-in")]
    public class SyncTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own store, which
        /// Dispose releases.
        /// </summary>
        private readonly MailStore store = new MailStore();

        public void Dispose()
        {
            store.Dispose();
        }

        [Fact]
        public void SyncTimesAreRecordedPerStore()
        {
            store.Write("Personal Folders/Inbox", "1.eml", "Anna <anna@example.org>", "Hello", DateTime.Now);
            store.Write("Work/Inbox", "1.eml", "Bob <bob@example.org>", "Hello", DateTime.Now);
            // Outlook's Folders collection is 1-based, so the two stores written above are items 1
            // and 2.
            Folders stores = store.Start().OutlookApp.Session.Folders;
            DateTime time = new DateTime(2026, 12, 1, 9, 30, 0);

            new SyncItems().InitializeSyncTimesAccounts(time, store.Module.OutlookApp);

            // A second instance reads the times back, so the assertions check persisted data
            // rather than the writer's memory.
            SyncItems loaded = new SyncItems();
            loaded.Load();
            Assert.Equal(new[] { stores[1].EntryID, stores[2].EntryID }, loaded.SyncTimes.Select(t => t.AccountID));
            Assert.All(loaded.SyncTimes, t => Assert.Equal(time, t.LatestTime));
        }

        [Fact]
        public void RescanFindsOnlyMailReceivedSinceTheSyncTime()
        {
            store.Write("Personal Folders/Inbox", "old.eml", "Anna <anna@example.org>", "Invoice 1", DateTime.Now.AddHours(-2));
            AddinModule module = store.Start();
            // The task is added after the old message exists, and the keyword matches all four
            // subjects.
            Assert.True(module.Tasks.AddNewTask("invoice"));

            store.Write("Personal Folders/Inbox", "new.eml", "Anna <anna@example.org>", "Invoice 2", DateTime.Now);
            // These Outbox and Sent Items messages match the keyword but are expected to be
            // skipped.
            store.Write("Personal Folders/Outbox", "out.eml", "Me <me@example.org>", "Invoice 3", DateTime.Now);
            store.Write("Personal Folders/Sent Items", "sent.eml", "Me <me@example.org>", "Invoice 4", DateTime.Now);
            module.SyncComponent.DoSync();

            ImportantTask task = module.Tasks.Items.Single();
            // Only Invoice 2 is expected: Invoice 1 is older, and Invoices 3 and 4 are outside the
            // Inbox.
            Assert.Equal("Invoice 2", Assert.Single(task.Items).Subject);
        }

        [Fact]
        public void ADeletedAlertIsNotFoundAgainByTheNextRescan()
        {
            AddinModule module = store.Start();
            module.Tasks.AddNewTask("budget");
            // The newest message sets the sync time; the rescan filter starts a minute before it, cut to the minute.
            DateTime minute = DateTime.Today.AddMinutes((int)DateTime.Now.TimeOfDay.TotalMinutes + 2);
            // Example: b at minute+1:35 sets the sync time, and minus a minute, cut to the minute,
            // gives minute+0:00. That is still before a at +0:05, so the second rescan sees a
            // again.
            store.Write("Personal Folders/Inbox", "a.eml", "Anna <anna@example.org>", "Budget A to delete", minute.AddSeconds(5));
            store.Write("Personal Folders/Inbox", "b.eml", "Bob <bob@example.org>", "Lunch", minute.AddSeconds(95));
            module.SyncComponent.DoSync();
            ImportantTask task = module.Tasks.Items.Single();
            module.Tasks.RemoveTaskItem(Assert.Single(task.Items).EntryID);

            module.SyncComponent.DoSync();

            // The same task object is checked, so the rescan must not have re-added the deleted
            // item.
            Assert.Empty(task.Items);
        }
    }
}
