/*
 * Tests the add-in's start, pane toggling and shutdown against a mail client started over a
 * temporary MailStore. Each test gets a fresh store and module from the constructor, with the
 * active explorer displayed, and Dispose quits the client and removes the store. The tests check
 * three things: that start shows the pane and presses both buttons, that either toggle button
 * keeps the pane, the registry flag and both button states in step, and that quitting leaves a log
 * with no error after the last initialisation.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>The add-in's start and shutdown as the host program runs them.</summary>
    [Collection("Add-in")]
    public class AddinModuleTests : IDisposable
    {
        private readonly MailStore store = new MailStore();
        private readonly AddinModule module;
        private readonly ExplorerClass explorer;

        public AddinModuleTests()
        {
            module = store.Start();
            explorer = (ExplorerClass)module.OutlookApp.ActiveExplorer();
            // The explorer is shown before any test runs, since the tests click its toolbar items
            // and look for the pane inside its window.
            explorer.Display();
        }

        public void Dispose()
        {
            store.Dispose();
        }

        /// <summary>The ribbon toggle (0) or the command-bar button (1) on the explorer's toolbar.</summary>
        private ToolStripItem AlertButton(int index)
        {
            // Both buttons carry the same text, so only their order on the toolbar tells them
            // apart; ElementAt throws if fewer than index + 1 items match.
            return explorer.ToolBar.Items.Cast<ToolStripItem>().Where(i => i.Text == "Important Mail Alert").ElementAt(index);
        }

        [Fact]
        public void StartShowsThePaneAndPressesTheButtons()
        {
            Assert.True(store.Pane.Visible);
            Assert.True(module.RibbonButtonManage.Pressed);
            Assert.Equal(ADXMsoButtonState.adxMsoButtonDown, module.CommandBarButtonManage.State);
            Assert.True(module.Reg.PaneVisible);
        }

        [Fact]
        public void ToggleButtonHidesAndShowsThePane()
        {
            OutlookPane pane = store.Pane;
            ImportantTask task = new ImportantTask(1, "invoice");
            task.AddNewItem("ID-1", "anna@example.org", "Anna", "Invoice 42", DateTime.Now);
            module.Tasks.Items.Add(task);
            // With an alert on record, the click is expected to raise a message box, so a No
            // answer is queued first; the pane is then expected to stay shown.
            MainControlsTests.Answer(DialogResult.No);
            AlertButton(0).PerformClick();
            Assert.True(pane.Visible);
            Assert.True(module.Reg.PaneVisible);
            Assert.True(module.RibbonButtonManage.Pressed);
            Assert.Equal(ADXMsoButtonState.adxMsoButtonDown, module.CommandBarButtonManage.State);

            // With no alerts left, the same click hides the pane without a question; the
            // command-bar button (index 1) then shows it again, and the ribbon button follows its
            // state.
            module.Tasks.Items.Clear();
            AlertButton(0).PerformClick();
            Assert.False(pane.Visible);
            Assert.False(module.Reg.PaneVisible);
            Assert.Equal(ADXMsoButtonState.adxMsoButtonUp, module.CommandBarButtonManage.State);
            AlertButton(1).PerformClick();
            Assert.True(pane.Visible);
            Assert.True(module.Reg.PaneVisible);
            Assert.True(module.RibbonButtonManage.Pressed);
        }

        [Fact]
        public void ShutdownWritesTheLog()
        {
            string log = Path.Combine(AddinSettings.DirectoryName, "adxlog.txt");
            ((ApplicationClass)module.OutlookApp).Quit();
            string[] lines = File.ReadAllLines(log);
            // The log may hold earlier runs, so only the lines from the last initialisation entry
            // onward are searched for errors.
            int start = Array.FindLastIndex(lines, l => l.EndsWith("AddinModule_AddinInitialize"));
            Assert.True(start >= 0);
            Assert.DoesNotContain(lines.Skip(start), l => l.Contains("OnError"));
            Assert.EndsWith("AddinModule.adxOutlookEvents_Quit", lines.Last());
        }
    }
}
