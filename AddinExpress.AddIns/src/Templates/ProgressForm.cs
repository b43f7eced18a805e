/*
 * Modal progress dialog for long operations. DialogExecute either runs the progress method
 * directly or shows the form, which runs it on first activation and then closes with OK.
 * DialogExecuteThread shows an empty form on a separate UI thread while the method runs on the
 * caller's thread, which reaches the form by posting a registered message to CurrentHandle. Static
 * fields hold the state both threads share, including the cancel flag set by the Cancel button or
 * Escape and exposed through Cancel.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraEditors;
using AddinExpress.AddIns.Common.WinAPI;

namespace AddinExpress.AddIns.Templates
{
    public class ProgressForm : DevExpress.XtraEditors.XtraForm
	{
		#region Vars

		#region Messages
        /// <summary>
        /// The wParam carries a ProgressCommand; the lParam may point to unmanaged
        /// ProgressValueParams.
        /// </summary>
        internal static CustomAPIMessage MsgProgressCommand = new CustomAPIMessage("WM_VC_PROGRESSCOMMAND");
		#endregion
		/// <summary>
		/// The dialog thread holds this for its form's whole life, so a new DialogExecuteThread
		/// call waits at WaitOne until the previous dialog closes.
		/// </summary>
		internal static Mutex mutex = new Mutex(false); 
		internal static IntPtr CurrentHandle = IntPtr.Zero;
		/// <summary>
		/// Set by the dialog thread once CurrentHandle is valid; the caller waits on it before
		/// starting work.
		/// </summary>
		public static EventWaitHandle ee = new EventWaitHandle(false,EventResetMode.AutoReset);

		private DevExpress.XtraEditors.ProgressBarControl progressBar;
		private DevExpress.XtraEditors.SimpleButton cancelButton;
		internal DevExpress.XtraEditors.LabelControl lblHint;
		private DevExpress.XtraEditors.MarqueeProgressBarControl marqueeProgressBarControl;
		private System.ComponentModel.IContainer components;
 
		private static Thread thread = null;
		private  ProgressMethod OnProgressMethod;
		private static bool cancel = false;
		private bool activated;
        public object dataObj;
		#endregion


		#region PInvoke stuff
		[DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("User32", SetLastError = true, ExactSpelling = true)]
		internal static extern int GetWindowRect(IntPtr hWnd,out RECT lpRect);

		[StructLayout(LayoutKind.Sequential, Pack=4,CharSet=CharSet.Auto)]
			internal struct RECT 
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
		#endregion

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged -= new EventHandler(DefaultLookAndFeel_StyleChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
			this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
			this.lblHint = new DevExpress.XtraEditors.LabelControl();
			this.marqueeProgressBarControl = new DevExpress.XtraEditors.MarqueeProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(10, 25);
			this.progressBar.Name = "progressBar";
			this.progressBar.Properties.LookAndFeel.SkinName = "Blue";
			this.progressBar.Properties.ShowTitle = true;
			this.progressBar.Size = new System.Drawing.Size(281, 18);
			this.progressBar.TabIndex = 0;
			this.progressBar.Visible = false;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(109, 53);
			this.cancelButton.LookAndFeel.SkinName = "Ixnenex_Blue1";
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(84, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// lblHint
			// 
			this.lblHint.Location = new System.Drawing.Point(14, 10);
			this.lblHint.LookAndFeel.SkinName = "Blue";
			this.lblHint.LookAndFeel.UseDefaultLookAndFeel = false;
			this.lblHint.Name = "lblHint";
			this.lblHint.Size = new System.Drawing.Size(63, 13);
			this.lblHint.TabIndex = 2;
			this.lblHint.Text = "Processing...";
			// 
			// marqueeProgressBarControl
			// 
			this.marqueeProgressBarControl.EditValue = 0;
			this.marqueeProgressBarControl.Location = new System.Drawing.Point(10, 25);
			this.marqueeProgressBarControl.Name = "marqueeProgressBarControl";
			this.marqueeProgressBarControl.Size = new System.Drawing.Size(281, 18);
			this.marqueeProgressBarControl.TabIndex = 3;
			// 
			// ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(301, 89);
			this.Controls.Add(this.marqueeProgressBarControl);
			this.Controls.Add(this.lblHint);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.LookAndFeel.SkinName = "Ixnenex_Blue1";
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ProgressForm";
			this.TopMost = true;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyDown);
			((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.marqueeProgressBarControl.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Centers the window on the foreground window before creation: for a foreground rectangle
		/// from Left 100 to Right 900 and a form 300 wide, X = 100 + (800 - 300) / 2 = 350. Without
		/// a foreground window the base position stays.
		/// </summary>
		protected override System.Windows.Forms.CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				
				if (!DesignMode)
				{
					IntPtr hWnd = GetForegroundWindow();
					if (hWnd != IntPtr.Zero)
					{
						RECT rc;
						GetWindowRect(hWnd, out rc);
						cp.X = rc.Left + (rc.Right-rc.Left-cp.Width)/2;
						cp.Y = rc.Top + (rc.Bottom - rc.Top - cp.Height)/2;
					}
				}
				return cp;
			}
		}

		public static bool Cancel
		{
			get { return cancel; }
		}

		public ProgressForm(ProgressMethod progressMethod, System.Object ADataObj, string AFormText)
		{
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.TalvaTra).Assembly);

			InitializeComponent();


            ApplyDefaultSkinStyle();
            DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += new EventHandler(DefaultLookAndFeel_StyleChanged);

			this.Text = AFormText;

            lblHint.Text = "Processing...";
			
			activated = false;
			this.Activated += new System.EventHandler(OnProgressFormActivated);
            this.dataObj = ADataObj;
			if ( progressMethod != null )
			{
				OnProgressMethod = progressMethod;
			}
		}

        private void DefaultLookAndFeel_StyleChanged(object sender, EventArgs e)
        {
            ApplyDefaultSkinStyle();
        }

        private void ApplyDefaultSkinStyle()
        {
        }

		/// <summary>
		/// Resets the shared flag and handle, then either runs the method inline with form-less
		/// args and returns OK, or shows the form modally and returns its dialog result.
		/// </summary>
		public static System.Windows.Forms.DialogResult DialogExecute(ProgressMethod progressMethod, bool showProgressDialog, System.Object ADataObj, string AFormText)
		{
			DialogResult result = DialogResult.OK;

			CurrentHandle = IntPtr.Zero;
			cancel = false;

			if (!showProgressDialog)
			{
				if ( progressMethod != null )
				{
					using(ProgressValueArgs aArgs = new ProgressValueArgs(null))
					{					
						aArgs.DataObj = ADataObj;
						progressMethod(aArgs);
					}
				}

			}
			else
			{
				ProgressForm progressForm =  new ProgressForm(progressMethod, ADataObj, AFormText);
				result = progressForm.ShowDialog();
				progressForm.Dispose() ;
			}
			return result;
		}

		

		/// <summary>
		/// The method always runs on the calling thread and the result is always OK. With the
		/// dialog, a new thread shows the form and the caller blocks on ee until CurrentHandle is
		/// valid, so messages posted during the work reach the form.
		/// </summary>
		public static System.Windows.Forms.DialogResult DialogExecuteThread(ProgressMethod progressMethod, bool showProgressDialog, System.Object ADataObj)
		{
			CurrentHandle = IntPtr.Zero;
			cancel = false;
			mutex.WaitOne();
			thread = new Thread(new ParameterizedThreadStart(OnThreadStart));
			thread.Priority = ThreadPriority.Normal;
			mutex.ReleaseMutex();

			if (!showProgressDialog)
			{
				if ( progressMethod != null )
				{
					using(ProgressValueArgs aArgs = new ProgressValueArgs(null))
					{					
						aArgs.DataObj = ADataObj;
						progressMethod(aArgs);
					}
				}
			}
			else
			{

				ee.Reset();
				thread.Start(new ThreadStartData(DevExpress.LookAndFeel.UserLookAndFeel.Default));
				ee.WaitOne();
            
				if ( progressMethod != null )
				{
					using(ProgressValueArgs aArgs = new ProgressValueArgs(null))
					{					
						aArgs.DataObj = ADataObj;
						progressMethod(aArgs);
					}
				}
			}

		

			// Only a thread whose state reads Running gets the terminate command; an unstarted
			// one, as when no dialog was shown, gets nothing.
			if (thread.ThreadState == System.Threading.ThreadState.Running)
			{
				MsgProgressCommand.PostMessage(CurrentHandle, (IntPtr)ProgressCommand.cmdTerminateThread, System.IntPtr.Zero);
			}

			thread = null;

			return DialogResult.OK;
		}

		private class ThreadStartData
		{
			public readonly DevExpress.LookAndFeel.UserLookAndFeel MainLookAndFeel;
			public ThreadStartData(DevExpress.LookAndFeel.UserLookAndFeel mainLookAndFeel)
			{
				MainLookAndFeel = mainLookAndFeel;
			}
		}

		private static void OnThreadStart(object data)
		{		
			ThreadStartData threadData = data as ThreadStartData;

            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.TalvaTra).Assembly);

            DevExpress.LookAndFeel.UserLookAndFeel.Default.Assign(threadData.MainLookAndFeel);
            
			mutex.WaitOne();
			ProgressForm progressForm =  new ProgressForm(null, null, "");
			threadData.MainLookAndFeel.StyleChanged += new EventHandler(progressForm.MainLookAndFeel_StyleChanged);
			cancel = false;
			// Reading Handle creates the window on this thread, so CurrentHandle is valid before
			// ee releases the caller.
			CurrentHandle = progressForm.Handle;
            
			ee.Set();
            
			progressForm.TopMost = true;
            
			progressForm.ShowDialog();
			threadData.MainLookAndFeel.StyleChanged -= new EventHandler(progressForm.MainLookAndFeel_StyleChanged);
            
			CurrentHandle = IntPtr.Zero;
			progressForm.Dispose();
			mutex.ReleaseMutex();
		}

		/// <summary>
		/// StyleChanged may fire on another thread, so the call is re-posted to the form's thread
		/// before the sender's settings are copied into Default.
		/// </summary>
		public void MainLookAndFeel_StyleChanged(object sender, EventArgs e)
		{
			// make sure code is executed in the form's thread
			if (InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(MainLookAndFeel_StyleChanged), new object[] { sender, e });
				return;
			}

			DevExpress.LookAndFeel.UserLookAndFeel.Default.Assign((DevExpress.LookAndFeel.UserLookAndFeel)sender);
		}

		/// <summary>
		/// Sets the maximum only when it changed, then pumps messages with DoEvents so the bar
		/// repaints while work blocks the UI thread.
		/// </summary>
		internal void SetProgressValue(int pValue,int maxValue)
		{
			if (progressBar.Properties.Maximum != maxValue)
				progressBar.Properties.Maximum = maxValue;

			progressBar.Position = pValue;

			System.Windows.Forms.Application.DoEvents();
		}

		private void OnProgressFormActivated(object sender, System.EventArgs e)
		{
			CurrentHandle = this.Handle;
			if (OnProgressMethod != null)
			{
				// Activated fires whenever the window regains focus, so this flag runs the method
				// once; DoEvents first lets the form paint, and DialogResult OK afterwards closes
				// the modal form.
				if (!activated)
				{
					activated = true;
					System.Windows.Forms.Application.DoEvents();
					using (ProgressValueArgs progressArgs = new ProgressValueArgs(this))
					{
						progressArgs.DataObj = dataObj;
						OnProgressMethod(progressArgs);
					}
					this.DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// Sets the static flag read through Cancel and closes the dialog; Escape does the same
		/// because KeyPreview is on.
		/// </summary>
		private void OnCancelButtonClick(object sender, System.EventArgs e)
		{
			cancel = true;
			this.DialogResult = DialogResult.Cancel;
		}

		private void OnFormKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode  == System.Windows.Forms.Keys.Escape)
			{
				cancel = true;
				this.DialogResult = DialogResult.Cancel;
			}
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			base.WndProc (ref m);
			if (m.Msg == MsgProgressCommand)
			{
				switch((ProgressCommand)(int)m.WParam)
				{
					case ProgressCommand.cmdParamChanged:
						// The block is copied out and freed here with FreeHGlobal, so the sender
						// must allocate it with AllocHGlobal and not free it itself.
						if (m.LParam != IntPtr.Zero)
						{
							ProgressValueParams progressValueParams = (ProgressValueParams)Marshal.PtrToStructure(m.LParam, typeof(ProgressValueParams));
							string captionText = progressValueParams.Text;
              
							if (captionText != string.Empty)
							{
								lblHint.Text = captionText;
							}
							// A positive MaxValue shows the determinate bar, otherwise the
							// marquee; MaxValue 0 with Position 5 shows the marquee yet still
							// moves the hidden bar to 5.
							if (progressValueParams.MaxValue > 0)
							{
								progressBar.Properties.Maximum = progressValueParams.MaxValue;
                
								progressBar.Visible = true;
								marqueeProgressBarControl.Visible = false;
							}
							else
							{
								progressBar.Visible = false;
								marqueeProgressBarControl.Visible = true;
							}
        
							if (progressValueParams.Position > 0)
							{
								progressBar.Position = progressValueParams.Position;
							}
          
							Marshal.FreeHGlobal(m.LParam);
						}
						break;
					case ProgressCommand.cmdTerminateThread:
						this.DialogResult = DialogResult.OK;
						break;
				}
			}      
		}
    }
}
