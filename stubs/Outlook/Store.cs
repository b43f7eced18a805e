/*
 * Stand-in for the mail client application over a store folder on disk (skeleton: the behaviour
 * comes with the mail client stand-in work).
 */
using System;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ApplicationEvents_11_NewMailExEventHandler(string EntryIDCollection);
    public delegate void ApplicationEvents_11_QuitEventHandler();
    public delegate void SyncObjectEvents_SyncStartEventHandler();
    public delegate void SyncObjectEvents_SyncEndEventHandler();
    public delegate void SyncObjectEvents_OnErrorEventHandler(int Code, string Description);

    public class ApplicationClass : _Application
    {
        public ApplicationClass(string storeFolder) { }
        public NameSpace GetNamespace(string Type) { throw new NotImplementedException(); }
        public NameSpace Session { get { throw new NotImplementedException(); } }
        public Microsoft.Office.Core.LanguageSettings LanguageSettings { get { throw new NotImplementedException(); } }
        private ExplorerClass explorer;
        public Explorer ActiveExplorer() { return explorer ?? (explorer = new ExplorerClass()); }
        public string Name { get { return "Outlook"; } }
        public string Version { get { return "14.0.0.0"; } }
        public void Quit() { ApplicationEvents_11_Event_Quit?.Invoke(); }

        public event ApplicationEvents_11_NewMailExEventHandler NewMailEx;
        public event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event_Quit;
    }

    public class ExplorerClass : Explorer
    {
        public ExplorerClass()
        {
            Window = new Form { Text = "Inbox", Size = new System.Drawing.Size(1000, 700) };
            ToolBar = new ToolStrip { Dock = DockStyle.Top };
            Window.Controls.Add(ToolBar);
        }

        /// <summary>The explorer window; the add-in framework stand-in docks its forms in it.</summary>
        public Form Window { get; private set; }
        /// <summary>The window's toolbar, where the add-in framework stand-in puts its buttons.</summary>
        public ToolStrip ToolBar { get; private set; }
        public MAPIFolder CurrentFolder { get; set; }
        public Selection Selection { get { throw new NotImplementedException(); } }
        public bool IsPaneVisible(OlPane Pane) { return Pane == OlPane.olPreview; }
        public void Display() { Window.Show(); }
    }

    public class SyncObjectClass : SyncObject
    {
        public string Name { get { return "All Accounts"; } }
        public void Start() { SyncStart?.Invoke(); SyncEnd?.Invoke(); }
        public event SyncObjectEvents_SyncStartEventHandler SyncStart;
        public event SyncObjectEvents_SyncEndEventHandler SyncEnd;
        public event SyncObjectEvents_OnErrorEventHandler OnError;
    }
}
