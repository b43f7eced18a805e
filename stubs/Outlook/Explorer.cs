/*
 * Stand-in for the mail client's explorer: a window with the stores' folders, the current
 * folder's messages and a reading pane, and a toolbar with Send/Receive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public class ExplorerClass : Explorer
    {
        private readonly ApplicationClass app;
        private readonly TreeView folderTree = new TreeView { Dock = DockStyle.Left, Width = 200, HideSelection = false };
        private readonly ListView messageList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly TextBox readingPane = new TextBox { Dock = DockStyle.Right, Width = 380, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, BackColor = SystemColors.Window };
        private readonly Splitter paneSplitter = new Splitter { Dock = DockStyle.Right };
        private string currentDir;
        private Rectangle dragFrom;
        private bool previewShown = true;
        private bool closed;

        internal ExplorerClass(ApplicationClass application)
        {
            app = application;
            Window = new Form { Size = new Size(1000, 700) };
            ToolBar = new ToolStrip { Dock = DockStyle.Top };
            ToolBar.Items.Add("Send/Receive", null, delegate { app.Session.SyncObjects[1].Start(); });
            ToolStripButton paneButton = new ToolStripButton("Reading Pane") { CheckOnClick = true, Checked = true };
            paneButton.CheckedChanged += delegate { previewShown = readingPane.Visible = paneSplitter.Visible = paneButton.Checked; };
            ToolBar.Items.Add(paneButton);

            messageList.Columns.Add("From", 140);
            messageList.Columns.Add("Subject", 150);
            messageList.Columns.Add("Received", 110);
            messageList.SelectedIndexChanged += delegate { ShowPreview(); };
            messageList.ItemActivate += delegate { SelectedItems().FirstOrDefault()?.Display(false); };
            // Mono's ListView raises no ItemDrag, so a move with the button held starts the drag.
            messageList.MouseDown += (sender, e) => dragFrom = new Rectangle(e.X - 4, e.Y - 4, 8, 8);
            messageList.MouseMove += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left && !dragFrom.Contains(e.Location) && messageList.SelectedItems.Count > 0)
                    StartDrag();
            };
            folderTree.AfterSelect += (sender, e) => ShowFolder((string)e.Node.Tag);
            AddFolderNodes(folderTree.Nodes, app.StoreFolder);
            folderTree.ExpandAll();

            // Own content sits in one Fill-docked panel, so controls docked to the window later
            // take their room from it.
            Panel content = new Panel { Dock = DockStyle.Fill };
            content.Controls.Add(messageList);
            content.Controls.Add(paneSplitter);
            content.Controls.Add(readingPane);
            content.Controls.Add(new Splitter { Dock = DockStyle.Left });
            content.Controls.Add(folderTree);
            Window.Controls.Add(content);
            Window.Controls.Add(ToolBar);
            Window.FormClosed += delegate { closed = true; app.Quit(); };
            CurrentFolder = app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        }

        /// <summary>The explorer window; the add-in framework stand-in docks its forms in it.</summary>
        public Form Window { get; private set; }
        /// <summary>The window's toolbar, where the add-in framework stand-in puts its buttons.</summary>
        public ToolStrip ToolBar { get; private set; }

        public MAPIFolder CurrentFolder
        {
            get { return new MAPIFolderClass(app, currentDir); }
            set
            {
                string dir = ((MAPIFolderClass)value).Dir;
                folderTree.SelectedNode = FindNode(folderTree.Nodes, dir);
                ShowFolder(dir);
            }
        }

        public Selection Selection { get { return new SelectionClass(SelectedItems()); } }

        /// <summary>
        /// Only the reading pane is tracked here: it is reported visible while the toolbar's
        /// Reading Pane button is checked, and every other pane, such as the folder list or the
        /// navigation pane, always gives false in this stub, unlike Outlook, which reports each
        /// pane's actual state.
        /// </summary>
        public bool IsPaneVisible(OlPane Pane)
        {
            return Pane == OlPane.olPreview && previewShown;
        }

        public void Display()
        {
            Window.Show();
            Window.Activate();
        }

        internal void Close()
        {
            if (!closed)
                Window.Close();
        }

        /// <summary>Shows the current folder's messages again when its files changed.</summary>
        internal void RefreshItems()
        {
            if (!ApplicationClass.Messages(currentDir).SequenceEqual(messageList.Items.Cast<ListViewItem>().Select(i => (string)i.Tag)))
                FillList();
        }

        private void ShowFolder(string dir)
        {
            if (dir == currentDir)
                return;
            currentDir = dir;
            Window.Text = Path.GetFileName(dir) + " - " + app.Name;
            FillList();
        }

        private void FillList()
        {
            messageList.BeginUpdate();
            messageList.Items.Clear();
            foreach (string file in ApplicationClass.Messages(currentDir))
            {
                ItemClass item = app.OpenItem(file);
                messageList.Items.Add(new ListViewItem(new[] { item.SenderName, item.Subject, item.ReceivedTime.ToString("g") }) { Tag = file });
            }
            messageList.EndUpdate();
            ShowPreview();
        }

        private List<ItemClass> SelectedItems()
        {
            return messageList.SelectedItems.Cast<ListViewItem>().Where(r => File.Exists((string)r.Tag)).Select(r => app.OpenItem((string)r.Tag)).ToList();
        }

        /// <summary>The reading pane shows the first selected message.</summary>
        private void ShowPreview()
        {
            ItemClass item = SelectedItems().FirstOrDefault();
            readingPane.Text = item != null ? item.Text : string.Empty;
        }

        /// <summary>
        /// Drags the selected messages as the client does: an object descriptor naming the client
        /// and the rows as text.
        /// </summary>
        private void StartDrag()
        {
            DataObject data = new DataObject();
            data.SetData("Object Descriptor", new MemoryStream(Encoding.Unicode.GetBytes("Outlook Message\0")));
            data.SetData(DataFormats.StringFormat, string.Join("\r\n", SelectedItems().Select(i => i.SenderName + "\t" + i.Subject + "\t" + i.ReceivedTime.ToString("g"))));
            messageList.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);
        }

        private static void AddFolderNodes(TreeNodeCollection nodes, string dir)
        {
            foreach (string sub in ApplicationClass.SubFolders(dir))
            {
                TreeNode node = nodes.Add(Path.GetFileName(sub));
                node.Tag = sub;
                AddFolderNodes(node.Nodes, sub);
            }
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string dir)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = (string)node.Tag == dir ? node : FindNode(node.Nodes, dir);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class SelectionClass : Selection
    {
        private readonly List<ItemClass> items;
        internal SelectionClass(List<ItemClass> selected) { items = selected; }
        public int Count { get { return items.Count; } }
        /// <summary>
        /// As in Outlook the index is 1-based, but an index outside 1 to Count throws the list's
        /// ArgumentOutOfRangeException here instead of Outlook's COM error.
        /// </summary>
        public object this[object Index] { get { return items[Convert.ToInt32(Index) - 1]; } }
    }
}
