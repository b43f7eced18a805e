/*
 * Stand-in for the mail client's start: creates the client over a store folder, registers and
 * loads the add-in through the add-in loader, shows the explorer window and runs its message loop.
 * Closing the window quits the client, which shuts the add-in down.
 */
using System;
using System.Windows.Forms;
using AddinExpress.AddIns.olImportantMail;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ApplicationClass app = new ApplicationClass(args[0]);
            AddinModule.AddinRegister(typeof(AddinModule));
            ExplorerClass explorer = (ExplorerClass)app.ActiveExplorer();
            explorer.Display();
            ADXAddinModule.Connect("olImportantMail.AddinModule", app);
            System.Windows.Forms.Application.Run(explorer.Window);
            app.Quit();
        }
    }
}
