/*
 * Stand-in for the add-in framework's module side (namespace AddinExpress.MSO): the module base
 * class the loader creates, its events, and the ribbon, command-bar and application-event
 * components the add-in's designer code builds. The loader (Connect) puts the buttons on the
 * explorer window's toolbar and routes every exception from a handler to OnError.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXError_EventHandler(ADXErrorEventArgs e);
    public delegate void OfficeColorSchemeChanged_EventHandler(object sender, OfficeColorScheme theme);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXClick_EventHandler(object sender);
    public delegate void ADXOlNewMailEx_EventHandler(object sender, string entryIDCollection);
    public delegate void ADXOlSyncObjectStart_EventHandler(object sender, object syncObject);
    public delegate void ADXOlSyncObjectEnd_EventHandler(object sender, object syncObject);
    public delegate void ADXOlSyncObjectError_EventHandler(object sender, object syncObject, int code, string description);

    public enum OfficeColorScheme { Blue, Silver, Black }
    public enum ADXOfficeHostApp { ohaOutlook }
    public enum ADXHostBitness { msoHostBitness32, msoHostBitness64 }
    public enum ADXRibbons { msrOutlookExplorer }
    public enum ADXRibbonXControlSize { Large }
    public enum ADXMsoButtonState { adxMsoButtonUp, adxMsoButtonDown }
    public enum ADXMsoButtonStyle { adxMsoButtonIconAndCaption }

    public interface IRibbonControl
    {
    }

    public class ADXErrorEventArgs : EventArgs
    {
        public ADXErrorEventArgs(Exception error) { ADXError = error; }
        public bool Handled { get; set; }
        public Exception ADXError { get; private set; }
    }

    public class ADXAddinModule : Component
    {
        public static ADXAddinModule CurrentInstance { get; private set; }

        public ADXAddinModule() { CurrentInstance = this; }

        private const string AddinsKey = @"Software\Microsoft\Office\Outlook\Addins\";

        /// <summary>
        /// Registers the add-in as an installer would: the client's add-in key under its ProgId
        /// and the module's own settings key.
        /// </summary>
        public static void ADXRegister(Type t)
        {
            string progId = ((System.Runtime.InteropServices.ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(System.Runtime.InteropServices.ProgIdAttribute))).Value;
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(AddinsKey + progId))
            {
                key.SetValue("LoadBehavior", 3, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("Type", t.AssemblyQualifiedName);
            }
        }

        public static void ADXUnregister(Type t)
        {
            string progId = ((System.Runtime.InteropServices.ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(System.Runtime.InteropServices.ProgIdAttribute))).Value;
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(AddinsKey + progId, false);
        }

        /// <summary>
        /// What the client's add-in loader does at start: creates the registered module for the
        /// host application, raises AddinInitialize, connects the module's components to the
        /// client and its active explorer (buttons, application events, docked forms), then
        /// raises AddinStartupComplete. The client reports version 14, which raises no shutdown
        /// events at its exit (only when the user disconnects an add-in): at Quit the module's own
        /// Quit handler shuts it down.
        /// </summary>
        public static ADXAddinModule Connect(string progId, object hostApplication)
        {
            string typeName;
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AddinsKey + progId))
                typeName = (string)key.GetValue("Type");
            ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(Type.GetType(typeName, true));
            ApplicationClass app = (ApplicationClass)hostApplication;
            module.HostApplication = app;
            string version = (string)app.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, app, null);
            module.HostMajorVersion = int.Parse(version.Split('.')[0]);
            module.HostBitness = IntPtr.Size == 8 ? ADXHostBitness.msoHostBitness64 : ADXHostBitness.msoHostBitness32;
            module.RegistryKey = @"Software\" + module.Namespace + @"\" + module.AddinName;
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(module.RegistryKey).Close();
            module.Raise(() => module.AddinInitialize?.Invoke(module, EventArgs.Empty));

            ExplorerClass explorer = (ExplorerClass)app.ActiveExplorer();
            foreach (IComponent c in module.GetContainer().Components)
            {
                if (c is ADXRibbonButton)
                    ((ADXRibbonButton)c).AddTo(explorer.ToolBar, module);
                else if (c is ADXCommandBarButton)
                    ((ADXCommandBarButton)c).AddTo(explorer.ToolBar, module);
                else if (c is ADXOutlookAppEvents)
                    ((ADXOutlookAppEvents)c).Attach(app, module);
            }
            module.AddColorSchemeBox(explorer.ToolBar);
            foreach (IComponent c in module.GetContainer().Components)
                if (c is AddinExpress.OL.ADXOlFormsManager)
                    ((AddinExpress.OL.ADXOlFormsManager)c).Attach(explorer);
            module.Raise(() => module.AddinStartupComplete?.Invoke(module, EventArgs.Empty));
            return module;
        }

        /// <summary>Runs a handler the way the loader does: an exception goes to OnError.</summary>
        internal void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ADXErrorEventArgs args = new ADXErrorEventArgs(ex);
                OnError?.Invoke(args);
                // In this stub, an exception that no OnError handler marks as Handled is only
                // written to standard error; Add-in Express instead shows its own error dialog for
                // it.
                if (!args.Handled)
                    Console.Error.WriteLine(ex);
            }
        }

        /// <summary>The client's colour scheme setting: a drop-down on the explorer's toolbar.</summary>
        private void AddColorSchemeBox(ToolStrip toolBar)
        {
            ToolStripComboBox box = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, ToolTipText = "Colour scheme" };
            box.Items.AddRange(Enum.GetNames(typeof(OfficeColorScheme)));
            box.SelectedIndex = (int)OfficeColorScheme;
            box.SelectedIndexChanged += (s, e) =>
            {
                OfficeColorScheme = (OfficeColorScheme)box.SelectedIndex;
                Raise(() => OfficeColorSchemeChanged?.Invoke(this, OfficeColorScheme));
            };
            toolBar.Items.Add(box);
        }

        /// <summary>A toolbar button that raises its control's event through the loader.</summary>
        internal static ToolStripButton AddButton(ToolStrip toolBar, string caption, ADXAddinModule module, Action click)
        {
            ToolStripButton button = new ToolStripButton(caption) { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText };
            button.Click += (s, e) => module.Raise(click);
            toolBar.Items.Add(button);
            return button;
        }

        /// <summary>Shows a control's image and state (checked look) on its toolbar button.</summary>
        internal static void ShowState(ToolStripButton button, ImageList images, int image, bool down)
        {
            if (button == null)
                return;
            button.Checked = down;
            button.Image = images.Images[image];
        }

        public virtual IContainer GetContainer() { return null; }
        /// <summary>
        /// The body is empty in this stub, so calling it changes nothing; in Add-in Express this
        /// call removes the add-in's command-bar controls from the host application.
        /// </summary>
        public virtual void UninstallControls() { }

        public object HostApplication { get; protected set; }
        public string RegistryKey { get; protected set; }
        public int HostMajorVersion { get; protected set; }
        public ADXHostBitness HostBitness { get; protected set; }
        public OfficeColorScheme OfficeColorScheme { get; protected set; }
        public IntPtr GetOutlookWindowHandle(object explorer) { return ((ExplorerClass)explorer).Window.Handle; }

        public string AddinName { get; set; }
        public string Description { get; set; }
        public string Namespace { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinFinalize;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXError_EventHandler OnError;
        public event OfficeColorSchemeChanged_EventHandler OfficeColorSchemeChanged;
    }

    public class ADXRibbonTab : Component
    {
        public ADXRibbonTab(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string Id { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public bool Shared { get; set; }
        public System.Collections.Generic.List<ADXRibbonGroup> Controls { get; } = new System.Collections.Generic.List<ADXRibbonGroup>();
    }

    public class ADXRibbonGroup : Component
    {
        public ADXRibbonGroup(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string Id { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public System.Collections.Generic.List<ADXRibbonButton> Controls { get; } = new System.Collections.Generic.List<ADXRibbonButton>();
    }

    /// <summary>Shown as a toolbar button; a toggle button flips Pressed before OnClick.</summary>
    public class ADXRibbonButton : Component, IRibbonControl
    {
        private ToolStripButton button;
        private int image;
        private bool pressed;

        public ADXRibbonButton(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string Id { get; set; }
        public int Image { get { return image; } set { image = value; ADXAddinModule.ShowState(button, ImageList, image, pressed); } }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public bool Pressed { get { return pressed; } set { pressed = value; ADXAddinModule.ShowState(button, ImageList, image, pressed); } }
        public ADXRibbons Ribbons { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
        public bool ToggleButton { get; set; }
        public event ADXRibbonOnAction_EventHandler OnClick;

        internal void AddTo(ToolStrip toolBar, ADXAddinModule module)
        {
            // Size, Ribbons and the tab and group that hold this button play no part in this stub,
            // which puts the button on the explorer's toolbar; Add-in Express uses them to place
            // the button, at that size, in its group on the named ribbon tab.
            button = ADXAddinModule.AddButton(toolBar, Caption, module, () =>
            {
                if (ToggleButton)
                    Pressed = !Pressed;
                OnClick?.Invoke(this, this, Pressed);
            });
            ADXAddinModule.ShowState(button, ImageList, image, pressed);
        }
    }

    public class ADXOlExplorerCommandBar : Component
    {
        public ADXOlExplorerCommandBar(IContainer container) { container.Add(this); }
        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool UseForRibbon { get; set; }
        /// <summary>
        /// This stub never reads this list, CommandBarName or Temporary: each button reaches the
        /// toolbar from the module's container in Connect, whereas Add-in Express builds the named
        /// command bar from these controls.
        /// </summary>
        public System.Collections.Generic.List<ADXCommandBarButton> Controls { get; } = new System.Collections.Generic.List<ADXCommandBarButton>();
    }

    /// <summary>Shown as a toolbar button; Click leaves State to the handler.</summary>
    public class ADXCommandBarButton : Component
    {
        private ToolStripButton button;
        private int image;
        private ADXMsoButtonState state;

        public ADXCommandBarButton(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public int Image { get { return image; } set { image = value; ADXAddinModule.ShowState(button, ImageList, image, state == ADXMsoButtonState.adxMsoButtonDown); } }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonState State { get { return state; } set { state = value; ADXAddinModule.ShowState(button, ImageList, image, state == ADXMsoButtonState.adxMsoButtonDown); } }
        public ADXMsoButtonStyle Style { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public event ADXClick_EventHandler Click;

        internal void AddTo(ToolStrip toolBar, ADXAddinModule module)
        {
            // Style and ImageTransparentColor are ignored in this stub, so the image is drawn with
            // no colour masked out; Add-in Express makes pixels of that colour transparent and
            // lays out the caption by Style.
            button = ADXAddinModule.AddButton(toolBar, Caption, module, () => Click?.Invoke(this));
            ADXAddinModule.ShowState(button, ImageList, image, state == ADXMsoButtonState.adxMsoButtonDown);
        }
    }

    /// <summary>Forwards the client's application and send/receive events to the module.</summary>
    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container.Add(this); }
        public event EventHandler Quit;
        public event ADXOlNewMailEx_EventHandler NewMailEx;
        public event ADXOlSyncObjectError_EventHandler SyncError;
        public event ADXOlSyncObjectEnd_EventHandler SyncEnd;
        public event ADXOlSyncObjectStart_EventHandler SyncStart;

        internal void Attach(ApplicationClass app, ADXAddinModule module)
        {
            app.ApplicationEvents_11_Event_Quit += () => module.Raise(() => Quit?.Invoke(this, EventArgs.Empty));
            app.NewMailEx += ids => module.Raise(() => NewMailEx?.Invoke(this, ids));
            SyncObjects syncObjects = app.Session.SyncObjects;
            for (int i = 1; i <= syncObjects.Count; i++)
            {
                SyncObjectClass so = (SyncObjectClass)syncObjects[i];
                so.SyncStart += () => module.Raise(() => SyncStart?.Invoke(this, so));
                so.SyncEnd += () => module.Raise(() => SyncEnd?.Invoke(this, so));
                so.OnError += (code, description) => module.Raise(() => SyncError?.Invoke(this, so, code, description));
            }
        }
    }
}

namespace AddinExpress.Shared.Registry
{
    /// <summary>The framework's registry helpers; the add-in only names this namespace.</summary>
    public static class RegistryHelper
    {
    }
}
