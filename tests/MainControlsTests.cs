/*
 * Drives the pane's MainControls as a user would. Each test starts the add-in, shows the explorer,
 * maximises the pane if it is minimised and opens the Rules tab. Clicks and keys are made by
 * invoking Control's protected On methods by reflection, cell points come from hit-testing the
 * tree lists, and private fields are read with Field. Message boxes are answered in advance with
 * Answer, whose timer closes the next box and keeps its text. The tests cover adding, ticking,
 * editing and deleting rules, the alert list and its menu, dropping a message in as a rule, the
 * scanned-store list, the colour scheme and column order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using DevExpress.XtraTreeList;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>The pane's jobs, done with the mouse and keys on MainControls as OutlookPane creates it.</summary>
    [Collection("Add-in")]
    public class MainControlsTests : IDisposable
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly MailStore store = new MailStore();
        private readonly ExplorerClass explorer;
        private readonly AddinModule module;
        private readonly MainControls pane;

        public MainControlsTests()
        {
            module = store.Start();
            explorer = (ExplorerClass)module.OutlookApp.ActiveExplorer();
            explorer.Display();
            pane = store.Pane.mainControls;
            // A pane that starts minimised is maximised, and the Rules tab is opened, so every
            // test begins from the same layout.
            if (pane.Minimized)
                module.MaximizePanes(true);
            pane.ActivateRulesTab();
        }

        public void Dispose()
        {
            store.Dispose();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Returns the first match, searching each child's subtree before the next child, or
            // null if there is none.
            return parent.Controls.Cast<Control>().Select(c => c as T ?? Find<T>(c)).FirstOrDefault(c => c != null);
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainControls).GetField(name, Hidden).GetValue(pane);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // The overload is chosen by the argument's runtime type, so a KeyEventArgs finds
            // OnKeyDown(KeyEventArgs) and a DragEventArgs finds OnDragDrop.
            typeof(Control).GetMethod(method, Hidden, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static void Click(Control control, Point p, MouseButtons button = MouseButtons.Left, string last = "OnMouseUp")
        {
            MouseEventArgs e = new MouseEventArgs(button, 1, p.X, p.Y, 0);
            // The sequence is press, click, then release, or a double-click when last names it;
            // the same event args are used for all three.
            foreach (string method in new[] { "OnMouseDown", "OnMouseClick", last })
                Raise(control, method, e);
        }

        private static void Key(Control control, Keys key)
        {
            Raise(control, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>A point in a column of a row of the tree (row -1 is the header); x from the cell's left, or its middle.</summary>
        private static Point Cell(TreeList tree, int row, string fieldName, int x = -1)
        {
            // For the header row, y is the middle of the column panel; for row n, it is below the
            // panel, n rows down plus half a row. With a 20-pixel panel and 18-pixel rows, row 1
            // gives y = 20 + 18 + 9 = 47.
            int y = row < 0 ? tree.ColumnPanelRowHeight / 2 : tree.ColumnPanelRowHeight + row * tree.RowHeight + tree.RowHeight / 2;
            // Each x across the tree is hit-tested at that height until one lands in the named
            // column, whose bounds give the cell; First throws if that column is not shown.
            Rectangle cell = Enumerable.Range(0, tree.Width).Select(px => tree.CalcHitInfo(new Point(px, y))).First(h => h.Column != null && h.Column.FieldName == fieldName).Bounds;
            return new Point(cell.X + (x < 0 ? cell.Width / 2 : x), y);
        }

        /// <summary>Answers the next message box with that button; the result gives its text.</summary>
        internal static Func<string> Answer(DialogResult result)
        {
            string text = null;
            // The timer starts at once and disposes itself after answering, so it answers a single
            // box; text stays null until then.
            Timer timer = new Timer { Interval = 100, Enabled = true };
            timer.Tick += delegate
            {
                // The message box form is recognised by its type name, and its text is read from a
                // private field.
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                text = (string)box.GetType().GetField("msgbox_text", Hidden).GetValue(box);
                box.DialogResult = result;
                timer.Dispose();
            };
            // The caller reads the text through this function after the code that opened the box
            // has run.
            return () => text;
        }

        private void AddRule(string text)
        {
            Control box = Field<Control>("cmbAddRule");
            box.Text = text;
            // Return in the combo box adds the rule; no button is involved.
            Key(box, Keys.Return);
        }

        /// <summary>Adds a rule, lets a message matching it arrive and shows the Alerts tab.</summary>
        private TreeList AlertArrives()
        {
            AddRule("invoice");
            store.Write("Personal Folders/Inbox", "1.eml", "Anna Smith <anna@example.org>", "Invoice 42", DateTime.Now);
            // Waits up to ten seconds for the add-in to find the message, pumping messages between
            // 50 ms sleeps.
            for (DateTime end = DateTime.Now.AddSeconds(10); module.Tasks.FindCount == 0 && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                Application.DoEvents();
            pane.ActivateAlertsTab();
            return Field<TreeList>("AlertsTree");
        }

        private string AlertID
        {
            get { return module.Tasks.Items.Single().Items.Single().EntryID; }
        }

        [Fact]
        public void TypedKeywordBecomesARuleOnce()
        {
            AddRule("invoice");
            // An empty entry is expected to add nothing, and the duplicate is refused with a
            // message box, so the count stays at 1.
            AddRule("");
            Func<string> message = Answer(DialogResult.OK);
            AddRule("invoice");

            Assert.Equal("The same rule already exists in current rules", message());
            Assert.Equal(1, module.Tasks.CountNotCancelled);
            TreeList rules = Field<TreeList>("RulesTree");
            TreeListHitInfo row = rules.CalcHitInfo(Cell(rules, 0, "Text"));
            Assert.Equal("Alert me when an e-mail with the text \"invoice\" arrives", row.Node.GetValue("Text"));
            Assert.True(row.Node.Checked);

            AddRule("report");
            ImportantTask report = module.Tasks.Items.Last();
            // Editing a rule to a text another rule already has returns false and keeps the old
            // filter.
            Assert.False(module.Tasks.EditTask(report, "invoice"));
            Assert.Equal("report", report.FilterString);
        }

        [Fact]
        public void UntickingARuleDisablesIt()
        {
            AddRule("invoice");
            TreeList rules = Field<TreeList>("RulesTree");

            // The click lands 12 pixels into the check-box column rather than the cell's middle;
            // each click flips Enabled.
            Click(rules, Cell(rules, 0, "CheckBox", 12));
            Assert.False(module.Tasks.Items.Single().Enabled);
            Click(rules, Cell(rules, 0, "CheckBox", 12));
            Assert.True(module.Tasks.Items.Single().Enabled);
        }

        [Fact]
        public void RulesMenuDisablesEditsAndDeletes()
        {
            AddRule("invoice");
            TreeList rules = Field<TreeList>("RulesTree");
            Point row = Cell(rules, 0, "Text");
            Action<string> menu = item =>
            {
                // The right click selects the row and opens the context menu, and then the menu
                // item is clicked through its private field.
                Click(rules, row, MouseButtons.Right);
                Field<DevExpress.XtraBars.BarItem>(item).PerformClick();
            };

            menu("btnRMenuDisable");
            Assert.False(module.Tasks.Items.Single().Enabled);

            menu("btnRMenuEdit");
            Assert.Equal("invoice", rules.ActiveEditor.EditValue);
            rules.ActiveEditor.EditValue = "invoices";
            // Return goes to the editor's first inner control, which commits the edit to both the
            // rule and the row text.
            Key(rules.ActiveEditor.Controls[0], Keys.Return);
            Assert.Equal("invoices", module.Tasks.Items.Single().FilterString);
            Assert.Equal("Alert me when an e-mail with the text \"invoices\" arrives", rules.CalcHitInfo(row).Node.GetValue("Text"));

            // The Yes answer is queued before the delete item asks its question; afterwards no
            // node remains at the row's point.
            Func<string> question = Answer(DialogResult.Yes);
            menu("btnRMenuCancel");
            Assert.Equal("Are you sure you want to delete \"invoices\" rule?", question());
            Assert.Equal(0, module.Tasks.CountNotCancelled);
            Assert.Null(rules.CalcHitInfo(row).Node);
        }

        [Fact]
        public void MatchingMailIsListedBoldUntilOpened()
        {
            TreeList alerts = AlertArrives();
            bool bold = false;
            // The handler records whether the last cell painted used a bold font, and drawing the
            // tree to a bitmap fires it.
            alerts.NodeCellStyle += (s, e) => bold = e.Appearance.Font.Bold;

            Assert.Equal(new[] { "From", "Subject", "Received", "Folder", "Rule" }, alerts.VisibleColumns.Take(5).Select(c => c.Caption));
            Point row = Cell(alerts, 0, "Subject");
            // From shows the display name rather than the address, Folder shows the store and
            // folder path, and Rule shows the filter in quotes.
            Assert.Equal(new object[] { "Anna Smith", "Invoice 42", "Personal Folders\\Inbox", "\"invoice\"" }, new[] { "From", "Subject", "Folder", "Rule" }.Select(f => alerts.CalcHitInfo(row).Node.GetValue(f)));
            alerts.DrawToBitmap(new Bitmap(alerts.Width, alerts.Height), alerts.ClientRectangle);
            Assert.True(bold);

            // The double-click opens the message, which clears its unread state, so the repaint is
            // not bold; the message window is then closed by its subject.
            Click(alerts, row, MouseButtons.Left, "OnMouseDoubleClick");
            alerts.DrawToBitmap(new Bitmap(alerts.Width, alerts.Height), alerts.ClientRectangle);
            Assert.False(bold);
            Application.OpenForms.Cast<Form>().Single(f => f.Text == "Invoice 42").Close();
        }

        [Fact]
        public void AlertMenuMarksOpensSwitchesAndDeletes()
        {
            TreeList alerts = AlertArrives();
            Point row = Cell(alerts, 0, "Subject");
            Action<string> menu = item =>
            {
                Click(alerts, row, MouseButtons.Right);
                Field<DevExpress.XtraBars.BarItem>(item).PerformClick();
            };

            menu("btnAMenuMarkAsRead");
            Assert.False(module.Tasks.IsUnreadItem(AlertID));
            menu("btnAMenuMarkAsUnread");
            Assert.True(module.Tasks.IsUnreadItem(AlertID));
            menu("btnAMenuOpen");
            Assert.False(module.Tasks.IsUnreadItem(AlertID));
            Application.OpenForms.Cast<Form>().Single(f => f.Text == "Invoice 42").Close();

            // The explorer is moved to the Outbox first, so selecting the item must bring it back
            // to the message's Inbox.
            explorer.CurrentFolder = module.OutlookApp.Session.GetDefaultFolder(OlDefaultFolders.olFolderOutbox);
            menu("btnAMenuSelectItem");
            Assert.Equal("\\\\Personal Folders\\Inbox", explorer.CurrentFolder.FolderPath);

            menu("btnAMenuDelete");
            Assert.Equal(0, module.Tasks.FindCount);
            Assert.Null(alerts.CalcHitInfo(row).Node);
        }

        [Fact]
        public void EnterOpensAndDeleteRemovesTheSelectedAlerts()
        {
            TreeList alerts = AlertArrives();
            // The left click selects the row, so Enter and Delete act on it.
            Click(alerts, Cell(alerts, 0, "Subject"));

            Key(alerts, Keys.Return);
            Assert.False(module.Tasks.IsUnreadItem(AlertID));
            Application.OpenForms.Cast<Form>().Single(f => f.Text == "Invoice 42").Close();
            Key(alerts, Keys.Delete);
            Assert.Equal(0, module.Tasks.FindCount);
        }

        [Fact]
        public void MessageDroppedFromTheExplorerBecomesARuleOfItsSender()
        {
            store.Write("Personal Folders/Inbox", "1.eml", "Anna Smith <anna@example.org>", "Lunch", DateTime.Now);
            ListView messages = Find<ListView>(explorer.Window);
            for (DateTime end = DateTime.Now.AddSeconds(5); messages.Items.Count == 0 && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                Application.DoEvents();
            messages.Items[0].Selected = true;
            DataObject data = new DataObject();
            // The data carries an Object Descriptor stream naming an Outlook message plus a
            // tab-separated name and subject. The address in the expected rule appears only in the
            // selected message, which is why that row was selected first.
            data.SetData("Object Descriptor", new System.IO.MemoryStream(System.Text.Encoding.Unicode.GetBytes("Outlook Message\0")));
            data.SetData(DataFormats.StringFormat, "Anna Smith\tLunch");

            Raise(Field<TreeList>("RulesTree"), "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            Assert.Equal("anna@example.org", module.Tasks.Items.Single().FilterString);
        }

        [Fact]
        public void ScannedAccountsListsTheStoresTicked()
        {
            // The page is filled from the session's stores, and only one exists here; unticking it
            // adds its entry ID to the excluded stores.
            PopupSettings settings = new PopupSettings();
            settings.Fill();
            CheckedListBox list = Find<CheckedListBox>(settings);

            Assert.Equal("Personal Folders", list.Items.Cast<object>().Single().ToString());
            Assert.Equal(CheckState.Checked, list.GetItemCheckState(0));
            list.SetItemChecked(0, false);
            Assert.True(AddinSettings.ContainsExcludedStorage(module.OutlookApp.Session.Folders[1].EntryID));
        }

        [Fact]
        public void BlackColourSchemeAppliesTheBlackSkin()
        {
            // Choosing Black in the toolbar combo box is expected to make the first skin name of
            // that skin set the default skin.
            explorer.ToolBar.Items.OfType<ToolStripComboBox>().Single().SelectedItem = "Black";

            Assert.Equal(new DevExpress.UserSkins.TalvaTra().SkinInfo2[0], DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName);
        }

        [Fact]
        public void MovedAlertColumnKeepsItsPlace()
        {
            TreeList alerts = Field<TreeList>("AlertsTree");
            Point from = Cell(alerts, -1, "From"), subject = Cell(alerts, -1, "Subject");

            // Pressing on the From header and releasing over Subject moves From behind Subject.
            Raise(alerts, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Raise(alerts, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, subject.X, subject.Y, 0));

            Assert.Equal(new[] { "Subject", "From" }, alerts.VisibleColumns.Take(2).Select(c => c.FieldName));
            // Reloading the settings shows the new positions were saved; the column is put back at
            // index 0 afterwards.
            AddinSettings.Load();
            Assert.Equal(new[] { 1, 0 }, new[] { AddinSettings.FromColumnPosition, AddinSettings.SubjectColumnPosition });
            alerts.Columns["From"].VisibleIndex = 0;
        }
    }
}
