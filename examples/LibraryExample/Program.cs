/*
 * Example of the shared library: opens each of its dialogs and controls in turn (close each to
 * go on) and prints what adxOutlookUtils reports for the mail client over a store folder.
 * Usage: LibraryExample.exe <store folder>
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.AddIns.Common.OL;
using AddinExpress.AddIns.Templates;

namespace LibraryExample
{
    static class Program
    {
        /// <summary>
        /// Windows Forms dialogs and COM objects such as the mail client need a single-threaded
        /// apartment on this thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // args[0] is required; started without it, the program throws IndexOutOfRangeException
            // before any dialog opens.
            adxOutlookUtils.Initialize(new Microsoft.Office.Interop.Outlook.ApplicationClass(args[0]));

            Form optionsForm = new Form { Text = "OptionsTemplate", ClientSize = new Size(300, 300) };
            OptionsTemplate options = new OptionsTemplate { Dock = DockStyle.Fill };
            // Setting DialogResult on a form shown with ShowDialog closes it, so either template
            // button ends the dialog; closing it by its frame gives Cancel.
            options.AdxOkClick += (sender, e) => optionsForm.DialogResult = DialogResult.OK;
            options.AdxCancelClick += (sender, e) => optionsForm.DialogResult = DialogResult.Cancel;
            optionsForm.Controls.Add(options);
            Console.WriteLine("OptionsTemplate: " + optionsForm.ShowDialog());

            Console.WriteLine("ProgressForm.DialogExecute: " + ProgressForm.DialogExecute(Count, true, 50, "Counting"));
            Console.WriteLine("ProgressForm.DialogExecuteThread: " + ProgressForm.DialogExecuteThread(Count, true, 50));

            ShowTrial(new Licensing.TrialInfo("Library Example"));
            // A trial that began before its days ran out.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Sample Vendor\Trials\Library Example, expired")
                .SetValue("TrialStart", DateTime.Today.AddDays(-Licensing.TrialInfo.TrialDays).ToString("yyyy-MM-dd"));
            ShowTrial(new Licensing.TrialInfo("Library Example, expired"));

            Form bannerForm = new Form { Text = "bnrFacebook", ClientSize = new Size(270, 50) };
            bannerForm.Controls.Add(new bnrFacebook());
            bannerForm.ShowDialog();

            adxOutlookUtils client = adxOutlookUtils.Application;
            Console.WriteLine("ProductName: " + client.ProductName);
            Console.WriteLine("Version: " + client.Version + ", build " + client.Build + ", service pack '" + client.ProductServicePack + "'");
            Console.WriteLine("Path: " + client.Path + client.PathSeparator + ", 64-bit: " + client.Is64bit + ", culture: " + client.outlookCulture.Name);
        }

        /// <summary>
        /// Takes its item total from e.DataObj as an int and stops early once e.Cancel is set; at
        /// 40 ms per item, 50 items take about 2 seconds.
        /// </summary>
        static void Count(ProgressValueArgs e)
        {
            e.MaxValue = (int)e.DataObj;
            for (int i = 0; i < e.MaxValue && !e.Cancel; i++)
            {
                e.Text = "Item " + (i + 1);
                e.UpdatePosition();
                Thread.Sleep(40);
            }
        }

        /// <summary>
        /// Builds a RegistratorInfo around the trial, opens the trial form and prints its dialog
        /// result once it is closed.
        /// </summary>
        static void ShowTrial(Licensing.TrialInfo trial)
        {
            RegistratorInfo info = new RegistratorInfo("Library Example", "mailto:support@vendor.example",
                "http://www.vendor.example", "http://www.vendor.example/buy", "1.0.0.0", "help.chm", trial);
            Console.WriteLine("trialForm (" + trial.Property7 + " days left): " + new trialForm(info).ShowDialog());
        }
    }
}
