/*
 * Stand-in for the add-in framework's module side (namespace AddinExpress.MSO): the module base
 * class the loader creates, its events, and the ribbon, command-bar and application-event
 * components the add-in's designer code builds (skeleton: the loader behaviour comes with the
 * start work).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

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
    public enum ADXRibbonXControlSize { Regular, Large }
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
        /// host application and raises AddinInitialize and AddinStartupComplete.
        /// </summary>
        public static ADXAddinModule Connect(string progId, object hostApplication)
        {
            string typeName;
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(AddinsKey + progId))
                typeName = (string)key.GetValue("Type");
            ADXAddinModule module = (ADXAddinModule)Activator.CreateInstance(Type.GetType(typeName, true));
            module.HostApplication = hostApplication;
            module.HostMajorVersion = 14;
            module.RegistryKey = @"Software\" + module.Namespace + @"\" + module.AddinName;
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(module.RegistryKey).Close();
            module.AddinInitialize?.Invoke(module, EventArgs.Empty);
            module.AddinStartupComplete?.Invoke(module, EventArgs.Empty);
            return module;
        }

        /// <summary>What the loader does at shutdown: AddinBeginShutdown, then AddinFinalize.</summary>
        public void Disconnect()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
            AddinFinalize?.Invoke(this, EventArgs.Empty);
        }

        public virtual IContainer GetContainer() { return null; }
        public virtual void UninstallControls() { }

        public object HostApplication { get; protected set; }
        public string RegistryKey { get; protected set; }
        public int HostMajorVersion { get; protected set; }
        public ADXHostBitness HostBitness { get; protected set; }
        public OfficeColorScheme OfficeColorScheme { get; protected set; }
        public IntPtr GetOutlookWindowHandle(object explorer) { return IntPtr.Zero; }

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

    public class ADXRibbonButton : Component, IRibbonControl
    {
        public ADXRibbonButton(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string Id { get; set; }
        public int Image { get; set; }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public bool Pressed { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
        public bool ToggleButton { get; set; }
        public event ADXRibbonOnAction_EventHandler OnClick;
    }

    public class ADXOlExplorerCommandBar : Component
    {
        public ADXOlExplorerCommandBar(IContainer container) { container.Add(this); }
        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool UseForRibbon { get; set; }
        public System.Collections.Generic.List<ADXCommandBarButton> Controls { get; } = new System.Collections.Generic.List<ADXCommandBarButton>();
    }

    public class ADXCommandBarButton : Component
    {
        public ADXCommandBarButton(IContainer container) { container.Add(this); }
        public string Caption { get; set; }
        public string ControlTag { get; set; }
        public int Image { get; set; }
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXMsoButtonState State { get; set; }
        public ADXMsoButtonStyle Style { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public event ADXClick_EventHandler Click;
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container) { container.Add(this); }
        public event EventHandler Quit;
        public event ADXOlNewMailEx_EventHandler NewMailEx;
        public event ADXOlSyncObjectError_EventHandler SyncError;
        public event ADXOlSyncObjectEnd_EventHandler SyncEnd;
        public event ADXOlSyncObjectStart_EventHandler SyncStart;
    }
}

namespace AddinExpress.Shared.Registry
{
    /// <summary>The framework's registry helpers; the add-in only names this namespace.</summary>
    public static class RegistryHelper
    {
    }
}
