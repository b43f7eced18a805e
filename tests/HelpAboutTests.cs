/*
 * Checks first start and the pane's About, Help and Support buttons. About dialogs block the
 * caller, so AboutDialogs starts a timer before running the action; the timer's ticks count and
 * close each open About form. What the add-in asked to open is read back from the store's Opened
 * log, where each entry begins with the command that handled it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.AddIns.Templates;
using DevExpress.XtraBars;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>First start, and the About, Help and Support buttons of the pane.</summary>
    [Collection("Add-in")]
    public class HelpAboutTests : IDisposable
    {
        private readonly MailStore store = new MailStore();

        public void Dispose()
        {
            store.Dispose();
        }

        /// <summary>
        /// Runs the action, closing each About dialog it opens (after its Help button, if asked);
        /// returns how many opened.
        /// </summary>
        private static int AboutDialogs(Action action, bool help = false)
        {
            int opened = 0;
            // This is a Windows Forms timer, so Tick runs on the test thread while a modal dialog
            // pumps messages; it is disposed once the action returns, so later dialogs are left
            // alone.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // ToList copies the open forms first, since closing one changes
                    // Application.OpenForms during the loop.
                    foreach (aboutForm about in Application.OpenForms.OfType<aboutForm>().ToList())
                    {
                        opened++;
                        if (help)
                            ((Button)typeof(aboutForm).GetField("btnHelp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(about)).PerformClick();
                        about.Close();
                    }
                };
                timer.Start();
                action();
            }
            return opened;
        }

        private void ClickPaneButton(string name)
        {
            ((BarItem)typeof(MainControls).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(store.Pane.mainControls)).PerformClick();
        }

        [Fact]
        public void FirstStartOpensAboutAndHelpOnce()
        {
            // The store's constructor set FirstStart to 0; setting it to 1 makes this start a
            // first start.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Ablebits\Important Mail Alert for Microsoft Outlook\Settings"))
                key.SetValue("FirstStart", 1, RegistryValueKind.DWord);

            Assert.Equal(1, AboutDialogs(() => store.Start()));
            Assert.EndsWith("help.chm::/first-start.html", Assert.Single(store.Opened));
            Assert.StartsWith("hh ", store.Opened[0]);
            // The flag is cleared after the first start, and a key that does not exist reads as
            // not a first start.
            Assert.False(store.Module.Reg.FirstStart);
            Assert.False(new adxRegistry(@"Software\Sample Vendor\No such add-in").FirstStart);

            ((Microsoft.Office.Interop.Outlook.ApplicationClass)store.Module.OutlookApp).Quit();
            Assert.Equal(0, AboutDialogs(() => store.Start()));
            Assert.Single(store.Opened);
        }

        [Fact]
        public void PaneButtonsOpenAboutHelpAndASupportMail()
        {
            store.Start();
            Assert.Equal(1, AboutDialogs(() => ClickPaneButton("btnAbout"), true));

            ClickPaneButton("btnHelp");
            Assert.EndsWith("help.chm::/first-start.html", store.Opened.Last());
            // About's help button opened the help file alone (entry 0), and the pane's Help button
            // opened the same file at its first-start page.
            Assert.Equal(store.Opened[0] + "::/first-start.html", store.Opened[1]);
            AddinExpress.AddIns.Common.OL.adxHtmlHelp.ShowHelp("/opt/Important Mail/help.chm");
            Assert.Equal("hh /opt/Important Mail/help.chm", store.Opened.Last());

            string lang = Environment.GetEnvironmentVariable("LANG");
            // The user locale in the support mail follows LANG here, so LANG is changed only for
            // the click and restored in finally for later tests.
            Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            try
            {
                ClickPaneButton("btnSupport");
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANG", lang);
            }
            // The mailto link is percent-encoded, so it is unescaped before its subject and body
            // text are checked.
            string mail = Uri.UnescapeDataString(store.Opened.Last());
            Assert.StartsWith("xdg-open mailto:support@vendor.example?subject=", mail);
            Assert.Contains("(14.0.0.7015)", mail);
            Assert.Contains("Locale - " + CultureInfo.InstalledUICulture.EnglishName, mail);
            Assert.EndsWith("User locale - German (Germany)", mail);
        }
    }
}
