/*
 * Hosts the alert panel as an Outlook-docked form and switches it between a thin bar and a
 * resizable pane. The Minimized setter scales sizes by screen DPI, changes the splitter behaviour
 * and stores the state in Reg; a height the user drags with the splitter is saved in
 * AddinSettings. The show and hide handlers keep the pane's ExplorerLayout in step with the
 * reading pane layout and the ribbon and command bar buttons. When the pane is hidden, the hide
 * handler posts a message back to the form, and the message handler hides the layout later. All
 * content work goes to a lazily created MainControls, and each forwarding method does nothing
 * while it is null.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using AddinExpress.OL;

using AddinExpress.MSO;
using DevExpress.XtraEditors;



namespace AddinExpress.AddIns.olImportantMail
{
	public class OutlookPane : AddinExpress.OL.ADXOlForm
	{
		#region component' constructor/destructor
		public OutlookPane()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
					components.Dispose();
				// mainControls is disposed here and set to null, so later calls to the forwarding
				// methods do nothing.
				if(mainControls != null)
				{
					mainControls.Dispose();
					mainControls = null;
				}
			}
			base.Dispose (disposing);
		}
		#endregion
		#region User Support code
		/// <summary>
		/// True only while the Minimized setter changes the height, so OnClientSizeChanged does not
		/// save a height the code set itself.
		/// </summary>
		private bool AddinSet = false;
		internal MainControls mainControls = null;
		private bool minimized = false;
		/// <summary>
		/// Set by a splitter drag and cleared once OnClientSizeChanged has saved the new height.
		/// </summary>
		private bool SpliterMoved = false;

		internal void DoColorSchemeChanged(AddinExpress.MSO.OfficeColorScheme theme)
		{
			if(mainControls != null)
				mainControls.DoColorSchemeChanged(theme);
		}




		internal bool Minimized
		{
			get
			{
				return minimized;
			}
			set
			{
				Log.AddMessage(" #### OutlookPane.Minimized = " + value.ToString());
				minimized = value;
				// The state is still recorded, but without an Item nothing is resized or
				// persisted.
				if(Item == null)
					return;
				this.AddinSet = true;
				if(minimized)
				{
					this.ScrollableControl.AutoScroll = false;
					ScrollableControl.AutoScrollMinSize = new Size(0, 0);
					// At 144 DPI the minimum becomes 600 x 48 (400 * 1.5, 32 * 1.5).
					if(mainControls != null)
						mainControls.MinimumSize = new System.Drawing.Size(this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumWidth), this.GetSizeFromDpiInt(Consts.OutlookPaneMinimizedHeight));
					// Hide and Show run only when the splitter behaviour actually changes, so
					// setting the same state again causes no flicker.
					if(Item.Splitter != ADXOlSplitterBehavior.adxNotResizable)
					{
						Item.Splitter = ADXOlSplitterBehavior.adxNotResizable;
						this.Hide();
						this.Show();
					}
					this.Height = this.GetSizeFromDpiInt(Consts.OutlookPaneMinimizedHeight);
				}
				else
				{
					
					if(Item.Splitter != ADXOlSplitterBehavior.adxResizable)
					{
						Item.Splitter = ADXOlSplitterBehavior.adxResizable;
						this.Hide();
						this.Show();
					}
					Graphics g = CreateGraphics();
					float DpiX = g.DpiX;
					g.Dispose();
					int NewHeight = AddinSettings.OutlookPaneMaximizedHeight;
					// Only a stored height of exactly 300 is DPI-scaled. Any other value was saved
					// from this.Height by OnClientSizeChanged and is already in pixels. At 120
					// DPI, 300 becomes 375.
					if(AddinSettings.OutlookPaneMaximizedHeight == 300)
						NewHeight = this.GetSizeFromDpiInt (DpiX, AddinSettings.OutlookPaneMaximizedHeight);
					this.Height = NewHeight;
					this.ScrollableControl.AutoScrollMinSize = new System.Drawing.Size(this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumWidth), this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumHeight) - this.GetSizeFromDpiInt(Consts.OutlookPaneScrollHeight));
					this.ScrollableControl.AutoScroll = true;
					
					if(mainControls != null)
						mainControls.MinimumSize = new System.Drawing.Size(this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumWidth), this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumHeight));
				}
				this.AddinSet = false;
				// Persisting the state lets OutlookPane_ADXAfterFormShow restore it in the next
				// session.
				AddinModule.CurrentInstance.Reg.PaneMinimized = minimized;
				if(mainControls != null)
					mainControls.SetMinimized();

			}
		}
		private int GetSizeFromDpiInt(int BaseSize)
		{
			Graphics g = CreateGraphics();
			int retval = this.GetSizeFromDpiInt(g, BaseSize);
			g.Dispose();
			return retval;
		}
		private int GetSizeFromDpiInt(Graphics g, int BaseSize)
		{
			// Scales a size given at 96 DPI to the device DPI. For example, 32 at 120 DPI gives
			// 40, and Convert.ToInt32 rounds halves to even.
			float t = (float)BaseSize * (g.DpiX / (float)96);
			return Convert.ToInt32(t);
		}
		private int GetSizeFromDpiInt(float DpiX, int BaseSize)
		{
			float t = (float)BaseSize * (DpiX / (float)96);
			return Convert.ToInt32(t);
		}


		private void OutlookPane_Load(object sender, System.EventArgs e)
		{
			Log.AddMessage(" #### OutlookPane.OutlookPane_Load");
			this.Text = "Important Mail Alert for Microsoft Outlook";
			// Load and OutlookPane_ADXAfterFormShow can both create the controls; the null check
			// means whichever runs first builds them once.
			if(this.mainControls == null)
			{
				mainControls = new MainControls(this);
				mainControls.Parent = this.ScrollableControl;
				mainControls.Dock = DockStyle.Fill;
			}
			this.DoColorSchemeChanged(AddinModule.CurrentInstance.OfficeColorScheme);
		}

		internal bool AfterFormShow = false;


		private void OutlookPane_ADXSplitterMove(object sender, AddinExpress.OL.ADXOlForm.ADXSplitterMoveEventArgs e)
		{
			if(this.Minimized)
			{
				e.Cancel = true;
				return;
			}
			Size newSize = e.NewRegionSize;
			// A drag that would make the pane smaller than the scaled 300 minimum is cancelled. It
			// is allowed if the current height is already no larger than the new one, so a short
			// pane can still grow.
			if(newSize.Height < (this.GetSizeFromDpiInt(Consts.OutlookPaneMinimumHeight)) / this.AutoScaleFactor.Height)
				if(this.Height - e.NewRegionSize.Height > 0)
					e.Cancel = true;


            SpliterMoved = !e.Cancel;
        }

		private void OutlookPane_ADXAfterFormHide(object sender, AddinExpress.OL.ADXOlForm.ADXAfterFormHideEventArgs e)
		{
			Log.AddMessage(" #### OutlookPane.OutlookPane_ADXAfterFormHide");
			if(AddinModule.CurrentInstance.RibbonButtonManage != null)
				AddinModule.CurrentInstance.RibbonButtonManage.Pressed = false;

			AddinModule.CurrentInstance.ChangeCommandBarButtons(false);
			// While the show handler is running, a hide raised in the meantime does not post the
			// layout message.
			if(!AfterFormShow)
			{

				if(AddinModule.CurrentInstance.MainPaneHande == this.Handle)
				{
					if((int)(AddinModule.CurrentInstance.ReadingPaneLayout) == 0x1C36)
						this.ADXPostMessage((IntPtr)1,(IntPtr)0);
				}
				
			}

		}

		private void OutlookPane_ADXBeforeFormShow()
		{
			Log.AddMessage(" #### OutlookPane.OutlookPane_ADXBeforeFormShow");
			if (AddinModule.CurrentInstance.Reg == null)
			{
				this.Visible=false;
				return;
			}
			// Visibility order: the stored flag, forced on by unread alerts, then forced off by
			// ClosedForcibly, which wins over unread alerts. The result is written back to Reg.
			bool ShowPane = AddinModule.CurrentInstance.Reg.PaneVisible;
			if(AddinModule.CurrentInstance.UnreadCount > 0)
				ShowPane = true;
			if(AddinModule.CurrentInstance.ClosedForcibly)
				ShowPane = false;
			if (!ShowPane)
			{
				this.Visible = false;
				AddinModule.CurrentInstance.ChangeButtonsState(false);
				AddinModule.CurrentInstance.Reg.PaneVisible=false;
				return;
			}
			AddinModule.CurrentInstance.Reg.PaneVisible=true;
			DoColorSchemeChanged(AddinModule.CurrentInstance.OfficeColorScheme);
		}



		private void SetMainExplorerHandle()
		{
			// The first pane shown claims both main handles; later panes never overwrite them.
			if(AddinModule.CurrentInstance.MainExplorerHande == IntPtr.Zero)
				AddinModule.CurrentInstance.MainExplorerHande = this.GetExplorerHandle();

			if(AddinModule.CurrentInstance.MainPaneHande == IntPtr.Zero)
				AddinModule.CurrentInstance.MainPaneHande = this.Handle;
		}


		private IntPtr GetExplorerHandle()
		{
			return AddinModule.CurrentInstance.GetOutlookWindowHandle(this.ExplorerObj);
		}

		private void OutlookPane_ADXAfterFormShow()
		{
			Log.AddMessage(" #### OutlookPane.OutlookPane_ADXAfterFormShow");
			// The flag stays true until the end of this handler. Changing ExplorerLayout below can
			// hide the form, and the flag stops the hide handler and the message handler from
			// acting on that hide.
			this.AfterFormShow = true;
			this.SetMainExplorerHandle();
			IntPtr CurrentExplorer = this.GetExplorerHandle();
			if(CurrentExplorer == AddinModule.CurrentInstance.MainExplorerHande)
			{
				// The pane is placed at the bottom only when the preview pane is visible and
				// ReadingPaneLayout has the checked value; otherwise its layout is hidden.
				ADXOlExplorerLayout LayoutDesired = ADXOlExplorerLayout.adxPaneHidden;
				if((this.ExplorerObj as Explorer).IsPaneVisible(OlPane.olPreview))
					if((int)(AddinModule.CurrentInstance.ReadingPaneLayout) == 0x1C36)
						LayoutDesired = ADXOlExplorerLayout.adxPaneOnBottom;

				if(LayoutDesired != Item.ExplorerLayout)
					Item.ExplorerLayout = LayoutDesired;
				if(!AfterFormShow)
					return;
			}

			if(AddinModule.CurrentInstance.RibbonButtonManage != null)
				AddinModule.CurrentInstance.RibbonButtonManage.Pressed = true;

			AddinModule.CurrentInstance.ChangeCommandBarButtons(true);
			if(AddinModule.CurrentInstance.OutlookApp == null)
				return;

			// AddinSet is false here unless the Minimized setter is on the stack, so the stored
			// state is normally reapplied on each show.
			if(!AddinSet)
				Minimized = AddinModule.CurrentInstance.Reg.PaneMinimized;

			if(mainControls == null)
			{
				mainControls = new MainControls(this);
				mainControls.Parent = this.ScrollableControl;
				mainControls.Dock = DockStyle.Fill;
			}
			if(mainControls != null)
				mainControls.SetAddPanelChildsLocations();
			this.AfterFormShow = false;
		}

		protected override void OnClientSizeChanged(System.EventArgs e)
		{
			if(!this.AddinSet && this.SpliterMoved)
			{
				// The height is saved only after a user splitter drag, never after the Minimized
				// setter resizes the form.
				AddinSettings.OutlookPaneMaximizedHeight = this.Height;
				AddinSettings.Save();
				this.SpliterMoved = false;
			}
			base.OnClientSizeChanged (e);
		}


		internal void RefreshData()
		{
			if(mainControls != null)
			{
				mainControls.RefreshRules();
				mainControls.RefreshAlerts();
			}
		}

		internal void ActivateAlertsTab()
		{
			if(mainControls != null)
				mainControls.ActivateAlertsTab();
		}

		internal void ActivateRulesTab()
		{
			if(mainControls != null)
				mainControls.ActivateRulesTab();
		}

		internal void ActivateRulesTabIfNullable()
		{
			if(mainControls != null)
				mainControls.ActivateRulesTabIfNullable();
		}


		internal void InvalidateAlerts()
		{
			if(mainControls != null)
				mainControls.InvalidateAlerts();
		}

		internal void InvalidateRules()
		{
			if(mainControls != null)
				mainControls.InvalidateRules();
		}


		internal void InvalidatePane()
		{
			if(mainControls != null)
				mainControls.Invalidate();
		}

		internal void ShowHideRulesTree(bool Show)
		{
			if(mainControls != null)
				mainControls.ShowHideRulesTree(Show);
		}

		internal void ShowHideAlertsTree(bool Show)
		{
			if(mainControls != null)
				mainControls.ShowHideAlertsTree(Show);
		}

		internal void FullRefreshData()
		{
			if(mainControls != null)
				mainControls.FullRefreshData();
		}

		#endregion

		private void OutlookPane_ADXPostMessageReceived(object sender, AddinExpress.OL.ADXPostMessageReceivedEventArgs e)
		{
			// The layout is hidden only for the posted hide message, outside the show handler and
			// after the pane stayed invisible, so a quick reshow is left alone.
			if(e.WParam == (IntPtr)1 && !this.AfterFormShow && this.Item.ExplorerLayout != ADXOlExplorerLayout.adxPaneHidden)
				if(!this.Visible)
					this.Item.ExplorerLayout = ADXOlExplorerLayout.adxPaneHidden;
		}


		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Designer sizes assume 96 DPI; the Minimized setter replaces the scroll minimum with
		/// DPI-scaled values at runtime.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutlookPane));
			this.ScrollableControl = new DevExpress.XtraEditors.XtraScrollableControl();
			this.SuspendLayout();
			// 
			// ScrollableControl
			// 
			this.ScrollableControl.AutoScrollMinSize = new System.Drawing.Size(400, 300);
			this.ScrollableControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ScrollableControl.Location = new System.Drawing.Point(0, 0);
			this.ScrollableControl.Name = "ScrollableControl";
			this.ScrollableControl.Size = new System.Drawing.Size(910, 300);
			this.ScrollableControl.TabIndex = 0;
			// 
			// OutlookPane
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(910, 300);
			this.Controls.Add(this.ScrollableControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "OutlookPane";
			this.Text = "Important Mail Alert";
			this.ADXSplitterMove += new AddinExpress.OL.ADXOlForm.ADXSplitterMoveEventHandler(this.OutlookPane_ADXSplitterMove);
			this.ADXPostMessageReceived += new AddinExpress.OL.ADXPostMessageReceivedEventHandler(this.OutlookPane_ADXPostMessageReceived);
			this.ADXBeforeFormShow += new AddinExpress.OL.ADXOlForm.BeforeFormShow_EventHandler(this.OutlookPane_ADXBeforeFormShow);
			this.ADXAfterFormShow += new AddinExpress.OL.ADXOlForm.AfterFormShow_EventHandler(this.OutlookPane_ADXAfterFormShow);
			this.ADXAfterFormHide += new AddinExpress.OL.ADXOlForm.ADXAfterFormHideEventHandler(this.OutlookPane_ADXAfterFormHide);
			this.Load += new System.EventHandler(this.OutlookPane_Load);
			this.ResumeLayout(false);

		}
		private DevExpress.XtraEditors.XtraScrollableControl ScrollableControl;
		#endregion
	}
}
