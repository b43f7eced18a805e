using System.IO;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>The add-in's start and shutdown as the host program runs them.</summary>
    [Collection("Add-in")]
    public class AddinModuleTests
    {
        private ApplicationClass app;
        private ExplorerClass explorer;

        /// <summary>Registers and connects the add-in over an empty store; FirstStart = 0 skips the About dialog.</summary>
        private AddinModule Start()
        {
            AddinModule installed = new AddinModule();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + installed.Namespace + @"\" + installed.AddinName + @"\Settings"))
                key.SetValue("FirstStart", 0, RegistryValueKind.DWord);
            string store = Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "store-" + Path.GetRandomFileName());
            Directory.CreateDirectory(store);
            app = new ApplicationClass(store);
            AddinModule.AddinRegister(typeof(AddinModule));
            explorer = (ExplorerClass)app.ActiveExplorer();
            explorer.Display();
            ADXAddinModule.Connect("olImportantMail.AddinModule", app);
            return AddinModule.CurrentInstance;
        }

        private void Stop()
        {
            explorer.Window.Close();
            app.Quit();
        }

        private static OutlookPane FindPane(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                OutlookPane pane = c as OutlookPane ?? FindPane(c);
                if (pane != null)
                    return pane;
            }
            return null;
        }

        [Fact]
        public void StartShowsThePaneAndPressesTheButtons()
        {
            AddinModule module = Start();
            try
            {
                Assert.True(FindPane(explorer.Window).Visible);
                Assert.True(module.RibbonButtonManage.Pressed);
                Assert.Equal(ADXMsoButtonState.adxMsoButtonDown, module.CommandBarButtonManage.State);
                Assert.True(module.Reg.PaneVisible);
            }
            finally
            {
                Stop();
            }
        }

        [Fact]
        public void ToggleButtonHidesAndShowsThePane()
        {
            AddinModule module = Start();
            try
            {
                OutlookPane pane = FindPane(explorer.Window);
                explorer.ToolBar.Items[0].PerformClick();
                Assert.False(pane.Visible);
                Assert.False(module.Reg.PaneVisible);
                Assert.Equal(ADXMsoButtonState.adxMsoButtonUp, module.CommandBarButtonManage.State);
                explorer.ToolBar.Items[1].PerformClick();
                Assert.True(pane.Visible);
                Assert.True(module.Reg.PaneVisible);
                Assert.True(module.RibbonButtonManage.Pressed);
            }
            finally
            {
                Stop();
            }
        }

        [Fact]
        public void ShutdownWritesTheLog()
        {
            Start();
            string log = Path.Combine(AddinSettings.DirectoryName, "adxlog.txt");
            File.Delete(log);
            Stop();
            string text = File.ReadAllText(log);
            Assert.Contains("AddinModule_AddinInitialize", text);
            Assert.Contains("AddinModule_AddinBeginShutdown", text);
            Assert.Contains("AddinModule_AddinFinalize", text);
        }
    }
}
