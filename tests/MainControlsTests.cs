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
        private readonly MailStore store = new MailStore();
        private readonly ExplorerClass explorer;
        private readonly AddinModule module;
        private readonly MainControls pane;

        public MainControlsTests()
        {
            AddinModule.AddinRegister(typeof(AddinModule));
            ApplicationClass app = new ApplicationClass(store.Folder);
            explorer = (ExplorerClass)app.ActiveExplorer();
            explorer.Display();
            module = (AddinModule)ADXAddinModule.Connect("olImportantMail.AddinModule", app);
            pane = Find<MainControls>(explorer.Window);
            if (pane.Minimized)
                module.MaximizePanes(true);
            pane.ActivateRulesTab();
        }

        public void Dispose()
        {
            explorer.Window.Close();
            store.Dispose();
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        private T Field<T>(string name)
        {
            return (T)typeof(MainControls).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pane);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static void Click(Control control, Point p, MouseButtons button = MouseButtons.Left)
        {
            MouseEventArgs e = new MouseEventArgs(button, 1, p.X, p.Y, 0);
            Raise(control, "OnMouseDown", e);
            Raise(control, "OnMouseClick", e);
            Raise(control, "OnMouseUp", e);
        }

        private static void Key(Control control, Keys key)
        {
            Raise(control, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>A point in the given column of a row (0-based; -1 is the header) of a tree.</summary>
        private static Point Cell(TreeList tree, int row, string fieldName, int x = -1)
        {
            int y = row < 0 ? tree.ColumnPanelRowHeight / 2 : tree.ColumnPanelRowHeight + row * tree.RowHeight + tree.RowHeight / 2;
            for (int px = 0; px < tree.Width; px++)
            {
                TreeListHitInfo hit = tree.CalcHitInfo(new Point(px, y));
                if (hit.Column != null && hit.Column.FieldName == fieldName)
                    return new Point(hit.Bounds.X + (x < 0 ? hit.Bounds.Width / 2 : x), y);
            }
            throw new ArgumentException(fieldName);
        }

        /// <summary>Answers the next message box with the given button and returns its text.</summary>
        private static Func<string> Answer(DialogResult result)
        {
            string text = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null)
                    return;
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.DialogResult = result;
                timer.Dispose();
            };
            timer.Start();
            return () => text;
        }

        private void AddRule(string text)
        {
            DevExpress.XtraEditors.ComboBoxEdit box = Field<DevExpress.XtraEditors.ComboBoxEdit>("cmbAddRule");
            box.Text = text;
            Key(box, Keys.Return);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); !condition() && DateTime.Now < end; System.Threading.Thread.Sleep(50))
                Application.DoEvents();
        }

        [Fact]
        public void TypedKeywordBecomesARuleOnce()
        {
            AddRule("invoice");
            AddRule("");
            Func<string> message = Answer(DialogResult.OK);
            AddRule("invoice");

            Assert.Equal("The same rule already exists in current rules", message());
            TreeList rules = Field<TreeList>("RulesTree");
            Assert.Equal(1, module.Tasks.CountNotCancelled);
            TreeListHitInfo row = rules.CalcHitInfo(Cell(rules, 0, "Text"));
            Assert.Equal("Alert me when an e-mail with the text \"invoice\" arrives", row.Node.GetValue("Text"));
            Assert.True(row.Node.Checked);
        }

        [Fact]
        public void UntickingARuleDisablesIt()
        {
            AddRule("invoice");
            TreeList rules = Field<TreeList>("RulesTree");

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

            Click(rules, row, MouseButtons.Right);
            Field<DevExpress.XtraBars.BarItem>("btnRMenuDisable").PerformClick();
            Assert.False(module.Tasks.Items.Single().Enabled);

            Click(rules, row, MouseButtons.Right);
            Field<DevExpress.XtraBars.BarItem>("btnRMenuEdit").PerformClick();
            Assert.Equal("invoice", rules.ActiveEditor.EditValue);
            rules.ActiveEditor.EditValue = "invoices";
            Key(rules.ActiveEditor.Controls[0], Keys.Return);
            Assert.Equal("invoices", module.Tasks.Items.Single().FilterString);
            Assert.Equal("Alert me when an e-mail with the text \"invoices\" arrives", rules.CalcHitInfo(row).Node.GetValue("Text"));

            Click(rules, row, MouseButtons.Right);
            Func<string> question = Answer(DialogResult.Yes);
            Field<DevExpress.XtraBars.BarItem>("btnRMenuCancel").PerformClick();
            Assert.Equal("Are you sure you want to delete \"invoices\" rule?", question());
            Assert.Equal(0, module.Tasks.CountNotCancelled);
            Assert.Null(rules.CalcHitInfo(row).Node);
        }

        [Fact]
        public void MatchingMailIsListedBoldUntilOpened()
        {
            AddRule("invoice");
            store.Write("Personal Folders/Inbox", "1.eml", "Anna Smith <anna@example.org>", "Invoice 42", DateTime.Now);
            WaitFor(() => module.Tasks.FindCount == 1);
            pane.ActivateAlertsTab();
            TreeList alerts = Field<TreeList>("AlertsTree");
            bool bold = false;
            alerts.NodeCellStyle += (s, e) => bold = e.Appearance.Font.Bold;

            Assert.Equal(new[] { "From", "Subject", "Received", "Folder", "Rule" }, alerts.VisibleColumns.Take(5).Select(c => c.Caption));
            TreeListHitInfo row = alerts.CalcHitInfo(Cell(alerts, 0, "Subject"));
            Assert.Equal(new object[] { "Anna Smith", "Invoice 42", "Personal Folders\\Inbox", "\"invoice\"" }, new[] { "From", "Subject", "Folder", "Rule" }.Select(f => row.Node.GetValue(f)));
            alerts.DrawToBitmap(new Bitmap(alerts.Width, alerts.Height), alerts.ClientRectangle);
            Assert.True(bold);

            Raise(alerts, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, row.MousePoint.X, row.MousePoint.Y, 0));
            alerts.DrawToBitmap(new Bitmap(alerts.Width, alerts.Height), alerts.ClientRectangle);
            Assert.False(bold);
            Assert.Equal(0, module.Tasks.UnreadCount);
            Application.OpenForms.Cast<Form>().Single(f => f.Text == "Invoice 42").Close();
        }

        [Fact]
        public void ScannedAccountsListsTheStoresTicked()
        {
            PopupSettings settings = new PopupSettings();
            settings.Fill();
            CheckedListBox list = Find<CheckedListBox>(settings);

            Assert.Equal(new[] { "Personal Folders" }, list.Items.Cast<object>().Select(i => i.ToString()));
            Assert.Equal(CheckState.Checked, list.GetItemCheckState(0));
            list.SetItemChecked(0, false);
            Assert.True(AddinSettings.ContainsExcludedStorage(module.OutlookApp.Session.Folders[1].EntryID));
        }

        [Fact]
        public void BlackColourSchemeAppliesTheBlackSkin()
        {
            ToolStripComboBox scheme = explorer.ToolBar.Items.OfType<ToolStripComboBox>().Single();
            scheme.SelectedItem = "Black";

            Assert.Equal(new DevExpress.UserSkins.TalvaTra().SkinInfo2[0], DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName);
        }

        [Fact]
        public void MovedAlertColumnKeepsItsPlace()
        {
            pane.ActivateAlertsTab();
            TreeList alerts = Field<TreeList>("AlertsTree");
            Point from = Cell(alerts, -1, "From"), subject = Cell(alerts, -1, "Subject");

            Raise(alerts, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            Raise(alerts, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, subject.X, subject.Y, 0));

            Assert.Equal(new[] { "Subject", "From" }, alerts.VisibleColumns.Take(2).Select(c => c.FieldName));
            AddinSettings.Load();
            Assert.Equal(1, AddinSettings.FromColumnPosition);
            Assert.Equal(0, AddinSettings.SubjectColumnPosition);
            alerts.Columns["From"].VisibleIndex = 0;
        }
    }
}
