/*
 * Checks that ImportantTasks saves its rules with their alerts and reads them back. One enabled
 * rule holding an alert and one disabled rule are saved, a separate instance loads them, and each
 * field is compared.
 */
using System;
using AddinExpress.AddIns.olImportantMail;
using Xunit;

namespace ImportantMail.Tests
{
    [Collection("Add-in")]
    public class ImportantTasksTests
    {
        [Fact]
        public void SavedRulesAndAlertsLoadBack()
        {
            new AddinModule();
            ImportantTasks tasks = new ImportantTasks(null);
            ImportantTask task = new ImportantTask(3, "invoice");
            // A fixed time is used so the loaded ReceivedTime can be compared exactly.
            DateTime received = new DateTime(2026, 12, 1, 9, 30, 0);
            task.AddNewItem("ID-1", "anna@example.org", "Anna", "Invoice 42", received);
            tasks.Items.Add(task);
            tasks.Items.Add(new ImportantTask(4, "report") { Enabled = false });
            tasks.Save();

            ImportantTasks loaded = new ImportantTasks(null);
            loaded.Load();

            Assert.Equal(2, loaded.Count);
            // Rules are looked up by the IDs they were created with (3 and 4), not by position.
            ImportantTask first = loaded.GetTaskFromID(3);
            Assert.Equal("invoice", first.FilterString);
            Assert.True(first.Enabled);
            ImportantItem item = Assert.Single(first.Items);
            Assert.Equal("ID-1", item.EntryID);
            Assert.Equal("anna@example.org", item.From);
            Assert.Equal(received, item.ReceivedTime);
            // An alert that was never opened loads back as unread.
            Assert.True(item.Unread);
            Assert.False(loaded.GetTaskFromID(4).Enabled);
        }
    }
}
