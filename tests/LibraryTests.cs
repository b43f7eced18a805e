/*
 * Exercises the shared library's dialogs and helpers: the options page events, the progress dialog
 * in its modal and threaded forms, the trial form, the banner's start counter and the
 * client-version utilities. Private controls are reached by reflection through Field. Dialogs that
 * would block the test are driven by Windows Forms timers whose ticks run inside the dialog's
 * message loop. Registry values written here stay in the current-user hive after the tests, while
 * the Office key under the local-machine hive is deleted by its test.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.AddIns.Common.OL;
using AddinExpress.AddIns.Common.WinAPI;
using AddinExpress.AddIns.Templates;
using Microsoft.Win32;
using Xunit;

namespace ImportantMail.Tests
{
    /// <summary>The shared library's dialogs and helpers, as the library example uses them.</summary>
    [Collection("Add-in")]
    public class LibraryTests
    {
        private static T Field<T>(object owner, string name)
        {
            // GetField searches the runtime type with NonPublic and Instance, so a private field
            // declared only on a base class is not found, and a missing name ends in a
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static trialForm Trial(Licensing.TrialInfo trial)
        {
            // Every argument except the trial info is fixed, so the tests differ only in which
            // trial record the form reads.
            return new trialForm(new RegistratorInfo("Test Product", "mailto:support@vendor.example", "http://www.vendor.example",
                "http://www.vendor.example/buy", "1.0.0.0", "help.chm", trial));
        }

        [Fact]
        public void OptionsPageRaisesOkAndCancel()
        {
            using (Form form = new Form())
            {
                OptionsTemplate options = new OptionsTemplate();
                form.Controls.Add(options);
                form.Show();
                // The handlers append in order, so the final string shows that both events ran and
                // which came first.
                string clicked = "";
                options.AdxOkClick += (sender, e) => clicked += "ok ";
                options.AdxCancelClick += (sender, e) => clicked += "cancel";
                options.btnOk.PerformClick();
                options.btnCancel.PerformClick();
                Assert.Equal("ok cancel", clicked);
            }
        }

        [Fact]
        public void ProgressDialogRunsTheMethodOnceActivated()
        {
            object data = null;
            using (System.Windows.Forms.Timer activate = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // What a window manager does for a new dialog: activate it.
                activate.Tick += delegate
                {
                    // Each tick sends WM_ACTIVATE with a nonzero wParam, meaning active, to every
                    // open progress form; ticks go on until the using block disposes the timer.
                    foreach (ProgressForm form in Application.OpenForms.OfType<ProgressForm>().ToList())
                        WinAPI.SendMessage(form.Handle, 0x0006 /* WM_ACTIVATE */, (IntPtr)1, IntPtr.Zero);
                };
                activate.Start();
                // The method sets two steps, advances once and copies DataObj, which is the 7
                // passed in; the dialog is expected to return OK once the method ends.
                Assert.Equal(DialogResult.OK, ProgressForm.DialogExecute(e => { e.MaxValue = 2; e.UpdatePosition(); data = e.DataObj; }, true, 7, "Counting"));
            }
            Assert.Equal(7, data);

            // A cancelled dialog leaves no cancel behind for the next job.
            using (System.Windows.Forms.Timer cancel = new System.Windows.Forms.Timer { Interval = 100 })
            {
                cancel.Tick += delegate
                {
                    foreach (ProgressForm form in Application.OpenForms.OfType<ProgressForm>().ToList())
                        Field<Button>(form, "cancelButton").PerformClick();
                };
                cancel.Start();
                // With no method to run, the dialog stays open until the timer clicks its private
                // cancel button.
                Assert.Equal(DialogResult.Cancel, ProgressForm.DialogExecute(null, true, null, "Counting"));
            }
            // The method stores e.Cancel in data, so the assert reads the cancel state this next
            // job started with.
            ProgressForm.DialogExecute(e => data = e.Cancel, false, null, "Counting");
            Assert.Equal(false, data);
        }

        [Fact]
        public void ThreadedProgressDialogFollowsTheMethodAndClosesByItself()
        {
            ProgressForm dialog = null;
            // The method runs off the UI thread while the dialog shows; after its last step it
            // waits up to 40 × 50 ms for the label to show the final text.
            ProgressForm.DialogExecuteThread(e =>
            {
                e.MaxValue = 20;
                for (int i = 1; i <= 20; i++)
                {
                    e.Text = "Item " + i;
                    e.UpdatePosition();
                    Thread.Sleep(50);
                }
                dialog = Application.OpenForms.OfType<ProgressForm>().Single();
                for (int i = 0; i < 40 && dialog.lblHint.Text != "Item 20"; i++)
                    Thread.Sleep(50);
                Assert.Equal("Item 20", dialog.lblHint.Text);
            }, true, null);

            // CurrentHandle returns to zero once the dialog has closed; the loop allows up to 60 ×
            // 50 ms, three seconds.
            for (int i = 0; i < 60 && ProgressForm.CurrentHandle != IntPtr.Zero; i++)
                Thread.Sleep(50);
            Assert.Equal(IntPtr.Zero, ProgressForm.CurrentHandle);
            Assert.True(dialog.IsDisposed);

            // A method that ends at once still finds the dialog up, and closes it.
            IntPtr handle = IntPtr.Zero;
            // The handle is captured inside the method, so a nonzero value shows the dialog
            // already existed when the method began.
            ProgressForm.DialogExecuteThread(e => handle = ProgressForm.CurrentHandle, true, null);
            for (int i = 0; i < 60 && ProgressForm.CurrentHandle != IntPtr.Zero; i++)
                Thread.Sleep(50);
            Assert.NotEqual(IntPtr.Zero, handle);
            Assert.Equal(IntPtr.Zero, ProgressForm.CurrentHandle);
        }

        [Fact]
        public void EvaluationNoteShowsDaysLeftAndExpiry()
        {
            using (trialForm form = Trial(new Licensing.TrialInfo("Test Product")))
            {
                Assert.Equal("Test Product - 30 days left", form.Text);
                Assert.True(Field<Control>(form, "btnUseTrial").Enabled);
            }
            // A trial started 31 days ago is past the 30 days a fresh trial shows, so the form
            // reports expiry and disables the trial button; the key name differs from the fresh
            // trial's, so that record is untouched.
            Registry.CurrentUser.CreateSubKey(@"Software\Sample Vendor\Trials\Test Product, expired")
                .SetValue("TrialStart", DateTime.Today.AddDays(-31).ToString("yyyy-MM-dd"));
            using (trialForm form = Trial(new Licensing.TrialInfo("Test Product, expired")))
            {
                Assert.Equal("Your trial period has expired", form.Text);
                Assert.False(Field<Control>(form, "btnUseTrial").Enabled);
            }
        }

        [Fact]
        public void EvaluationNoteRefusesKeysAndOpensTheBuyPage()
        {
            using (MailStore store = new MailStore())
            {
                store.Start();
                using (trialForm form = Trial(new Licensing.TrialInfo("Test Product")))
                {
                    form.Show();
                    // The enter-key button closes the form with Cancel; the buy button then opens
                    // the buy page, read back from the store's Opened log, which is why a
                    // MailStore is created here.
                    Field<Button>(form, "btnEnterKey").PerformClick();
                    Assert.Equal(DialogResult.Cancel, form.DialogResult);
                    Field<Button>(form, "btnBuyNow").PerformClick();
                }
                Assert.Equal("xdg-open http://www.vendor.example/buy", store.Opened.Single());
            }
        }

        [Fact]
        public void BannerCountsItsStarts()
        {
            // CreateSubKey opens the key or creates it, and a missing StartsCount counts as 0.
            Func<int> starts = () => Convert.ToInt32(Registry.CurrentUser.CreateSubKey(@"Software\Add-in Express\User Settings\Add-ins").GetValue("StartsCount", 0));
            int before = starts();
            // Constructing and disposing a banner is expected to add exactly one start.
            new bnrFacebook().Dispose();
            Assert.Equal(before + 1, starts());
        }

        [Fact]
        public void OutlookUtilsReportTheClient()
        {
            using (MailStore store = new MailStore())
            {
                // Bitness is written before Initialize reads the client and deleted straight
                // after; Is64bit is then checked from what Initialize kept.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Office\14.0\Outlook"))
                    key.SetValue("Bitness", "x64");
                adxOutlookUtils.Initialize(store.Start().OutlookApp);
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\14.0");
                Assert.Equal(OutlookVersion.OUTLOOK_2010, adxOutlookUtils.Application.appVersion);
                Assert.Equal("Outlook 2010", adxOutlookUtils.Application.ProductName);
                Assert.Equal(7015, adxOutlookUtils.Application.Build);
                Assert.True(adxOutlookUtils.Application.Is64bit);
            }
        }
    }
}
