/*
 * A borderless dialog that shows the evaluation status and returns the user's choice through
 * DialogResult. The constructor formats the title and labels from a RegistratorInfo and, when its
 * Obj is set, reads the trial state from Obj by reflection. Use trial or an accepted key gives OK.
 * Escape, Buy now, Uninstall or a rejected key gives Cancel. Skin changes on the shared default
 * look and feel recolor the border panels and footer.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics; // use PROCESS
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Accessibility;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.Templates
{
	/// <summary>
	/// Summary description for trialForm.
	/// </summary>
	public class trialForm : System.Windows.Forms.Form
	{
		private AddinExpress.AddIns.Templates.RegistratorInfo Info;
		private System.ComponentModel.IContainer components;
		private SimpleButton btnUseTrial;
		private SimpleButton btnUninstall;
		private System.Windows.Forms.Panel panelControl2;
		private SimpleButton btnEnterKey;
		private SimpleButton btnBuyNow;
		private LabelControl labelControl1;
		private LabelControl labelControl2;
		private System.Windows.Forms.Panel panelControl1;
		private LabelControl lblHeader;
		private BarManager barManager1;
		private Bar bar1;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem btnHome;
		private BarButtonItem btnSupport;
		private StandaloneBarDockControl standaloneBarDockControl1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;

		[DllImport("user32.dll")]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("User32", SetLastError = true)]
		internal static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);
		[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Auto)]
		internal struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
		/// <summary>
		/// Centers the window over the current foreground window when the handle is created. For
		/// example, a foreground rect from 100 to 900 and a width of 400 gives X = 100 + (800 -
		/// 400) / 2 = 300. With no foreground window, the base position is kept. It also ORs in an
		/// extra window class style bit.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.ClassStyle |= 0x20000;
				IntPtr mW = GetForegroundWindow();
				if (mW != IntPtr.Zero)
				{
					RECT rc;
					GetWindowRect(mW, out rc);
					cp.X = rc.Left + ((rc.Right - rc.Left) - cp.Width) / 2;
					cp.Y = rc.Top + ((rc.Bottom - rc.Top) - cp.Height) / 2;
				}
				return cp;
			}
		}

		public trialForm(AddinExpress.AddIns.Templates.RegistratorInfo info)
		{
			// ApplyDefaultSkinStyle must run after InitializeComponent because it sets panels
			// created there.
			SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.TalvaTra).Assembly);
			InitializeComponent();
			this.ApplyDefaultSkinStyle();
			DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += new EventHandler(DefaultLookAndFeel_StyleChanged);

			this.Info = info;
			labelControl1.Text = string.Format(labelControl1.Text, this.Info.ProductName);
			if (this.Info.Obj != null)
			{
				// The casts require Property4 to return a bool and Property7 an int; a missing
				// member or another type throws here.
				bool b = (bool)this.Info.Obj.GetType().InvokeMember("Property4", System.Reflection.BindingFlags.GetProperty, null, this.Info.Obj, null);
				int i = (int)this.Info.Obj.GetType().InvokeMember("Property7", System.Reflection.BindingFlags.GetProperty, null, this.Info.Obj, null);
				labelControl2.Text = string.Format(labelControl2.Text, this.Info.ProductName, i);
				// Expired only when Property4 is false and Property7 is at most 0. For example,
				// ProductName "X" with Property7 14 gives the title "X - 14 days left", while
				// false and 0 replace the texts and disable Use trial.
				if (!b && (i <= 0))
				{
					this.Text = "Your trial period has expired";
					btnUseTrial.Enabled = false;
					labelControl2.Text = "Your trial period has expired. You can either purchase a license or uninstall the add-in.";
				}
				else
				{
					this.Text = string.Format(this.Text, this.Info.ProductName, i);
				}
			}
			else
			{
				// Without Obj, the text shows 0 days and both the trial and key buttons are
				// disabled, leaving buy, uninstall and the toolbar links.
				labelControl2.Text = string.Format(labelControl2.Text, this.Info.ProductName, 0);
				btnUseTrial.Enabled = false;
				this.btnEnterKey.Enabled = false;
			}
		}

		// set the default skin styles

		private void DefaultLookAndFeel_StyleChanged(object sender, EventArgs e)
		{
			this.ApplyDefaultSkinStyle();
		}
		/// <summary>
		/// Picks the color of the left, right and top border panels and the footer image by the
		/// current skin name; any skin other than the two named ones gets the blue default and
		/// bg_footer_2.
		/// </summary>
		private void ApplyDefaultSkinStyle()
		{
			// set the colors and background for the current skin
			switch (DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName)
			{
				case "Ixnenex_Black1":
					{
						panel1.BackColor = System.Drawing.Color.FromArgb(50, 50, 49);
						panel2.BackColor = panel1.BackColor;
						panel3.BackColor = panel1.BackColor;
						panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_black;
						panelControl2.BackgroundImageLayout = ImageLayout.Stretch;
						break;
					}
				case "Ixnenex_Gray1":
					{
						panel1.BackColor = System.Drawing.Color.FromArgb(183, 186, 195);
						panel2.BackColor = panel1.BackColor;
						panel3.BackColor = panel1.BackColor;
						panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_gray;
						panelControl2.BackgroundImageLayout = ImageLayout.Stretch;
						break;
					}
				default:
					{
						panel1.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
						panel2.BackColor = panel1.BackColor;
						panel3.BackColor = panel1.BackColor;
						panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
						panelControl2.BackgroundImageLayout = ImageLayout.Stretch;
						break;
					}
			}		   
		}

		public DevExpress.XtraBars.BarButtonItem ButtonSupport
		{
			get
			{
				return this.btnSupport;
			}
		}

		private void simpleButton4_Click(object sender, System.EventArgs e)
		{
			Process.Start(Info.ProductBuyPage);
		}

		private void btnUseTrial_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void trialForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
		}

		private void btnUninstall_Click(object sender, System.EventArgs e)
		{
			// Starts MsiExec.exe with /I followed by ProductVersion, then closes with Cancel.
			System.Diagnostics.Process.Start("MsiExec.exe","/I"+Info.ProductVersion);
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void btnHome_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			System.Diagnostics.Process.Start(Info.ProductHomePage);
		}

		public void btnSupport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			System.Diagnostics.Process.Start(Info.SupportMailAddress);
		}

		private void btnEnterKey_Click(object sender, System.EventArgs e)
		{
			if (Info.Obj != null)
			{
				// Method2 receives the product name, the help string and a fixed host name string;
				// true closes with OK, otherwise Cancel. With Obj null, the click does nothing.
				if ((bool)(Info.Obj.GetType().InvokeMember("Method2", 
					System.Reflection.BindingFlags.InvokeMethod, null, Info.Obj, 
					new object[] { Info.ProductName, Info.ProductHelpString, "Outlook" })))
				{
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					this.DialogResult = DialogResult.Cancel;
				}
			}
		}

		private void btnBuyNow_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(Info.ProductBuyPage);
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// KeyPreview is on, so Escape reaches this handler even while a button has focus.
		/// </summary>
		private void trialForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docking runs in reverse of the order controls were added, so the 6-pixel border panels
		/// and the footer claim their edges first, and panelControl1, added first, fills the rest.
		/// The Home and Support toolbar sits in the footer through standaloneBarDockControl1.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnUseTrial = new DevExpress.XtraEditors.SimpleButton();
			this.btnUninstall = new DevExpress.XtraEditors.SimpleButton();
			this.panelControl2 = new System.Windows.Forms.Panel();
			this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.panel3 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnEnterKey = new DevExpress.XtraEditors.SimpleButton();
			this.btnBuyNow = new DevExpress.XtraEditors.SimpleButton();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.panelControl1 = new System.Windows.Forms.Panel();
			this.lblHeader = new DevExpress.XtraEditors.LabelControl();
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.btnHome = new DevExpress.XtraBars.BarButtonItem();
			this.btnSupport = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.panelControl2.SuspendLayout();
			this.panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnUseTrial
			// 
			this.btnUseTrial.Location = new System.Drawing.Point(205, 4);
			this.btnUseTrial.Name = "btnUseTrial";
			this.btnUseTrial.Size = new System.Drawing.Size(75, 25);
			this.btnUseTrial.TabIndex = 0;
			this.btnUseTrial.Text = "Use trial";
			this.btnUseTrial.Click += new System.EventHandler(this.btnUseTrial_Click);
			// 
			// btnUninstall
			// 
			this.btnUninstall.Location = new System.Drawing.Point(287, 4);
			this.btnUninstall.Name = "btnUninstall";
			this.btnUninstall.Size = new System.Drawing.Size(75, 25);
			this.btnUninstall.TabIndex = 1;
			this.btnUninstall.Text = "Uninstall";
			this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
			// 
			// panelControl2
			// 
			this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
			this.panelControl2.BackgroundImageLayout = ImageLayout.Stretch;
			this.panelControl2.Controls.Add(this.standaloneBarDockControl1);
			this.panelControl2.Controls.Add(this.btnUseTrial);
			this.panelControl2.Controls.Add(this.btnUninstall);
			this.panelControl2.Dock = DockStyle.Bottom;
			this.panelControl2.Location = new System.Drawing.Point(0, 315);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new System.Drawing.Size(367, 32);
			this.panelControl2.TabIndex = 18;
			// 
			// standaloneBarDockControl1
			// 
			this.standaloneBarDockControl1.Location = new System.Drawing.Point(7, 3);
			this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
			this.standaloneBarDockControl1.Size = new System.Drawing.Size(121, 24);
			this.standaloneBarDockControl1.Text = "standaloneBarDockControl1";
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(53, 106, 160);
			this.panel3.Dock = DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(6, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(355, 6);
			this.panel3.TabIndex = 25;
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(53, 106, 160);
			this.panel2.Dock = DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(361, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(6, 315);
			this.panel2.TabIndex = 24;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(53, 106, 160);
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(6, 315);
			this.panel1.TabIndex = 23;
			// 
			// btnEnterKey
			// 
			this.btnEnterKey.Location = new System.Drawing.Point(12, 268);
			this.btnEnterKey.LookAndFeel.SkinName = "Black";
			this.btnEnterKey.Name = "btnEnterKey";
			this.btnEnterKey.Size = new System.Drawing.Size(75, 25);
			this.btnEnterKey.TabIndex = 6;
			this.btnEnterKey.Text = "Enter key";
			this.btnEnterKey.Click += new System.EventHandler(this.btnEnterKey_Click);
			// 
			// btnBuyNow
			// 
			this.btnBuyNow.Location = new System.Drawing.Point(104, 268);
			this.btnBuyNow.LookAndFeel.SkinName = "Black";
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new System.Drawing.Size(75, 25);
			this.btnBuyNow.TabIndex = 7;
			this.btnBuyNow.Text = "Buy now";
			this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
			// 
			// labelControl1
			// 
			this.labelControl1.AllowHtmlString = true;
			this.labelControl1.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.labelControl1.Location = new System.Drawing.Point(12, 97);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(220, 42);
			this.labelControl1.TabIndex = 8;
			this.labelControl1.Text = "Thank you for choosing <b>{0}</b>. Please contact us if you have any questions during your evaluation period.";
			// 
			// labelControl2
			// 
			this.labelControl2.AutoSizeMode = LabelAutoSizeMode.Vertical;
			this.labelControl2.Location = new System.Drawing.Point(12, 198);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(220, 39);
			this.labelControl2.TabIndex = 9;
			this.labelControl2.Text = "You can use {0} for {1} days. After your trial period expires you can either purchase a license or uninstall the add-in.";
			// 
			// panelControl1
			// 
			this.panelControl1.BackgroundImage = global::AddIns.Templates.Properties.Resources.trial_7_bg;
			this.panelControl1.BackgroundImageLayout = ImageLayout.Stretch;
			this.panelControl1.Controls.Add(this.lblHeader);
			this.panelControl1.Controls.Add(this.labelControl2);
			this.panelControl1.Controls.Add(this.labelControl1);
			this.panelControl1.Controls.Add(this.btnBuyNow);
			this.panelControl1.Controls.Add(this.btnEnterKey);
			this.panelControl1.Dock = DockStyle.Fill;
			this.panelControl1.Location = new System.Drawing.Point(6, 6);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(355, 309);
			this.panelControl1.TabIndex = 26;
			// 
			// lblHeader
			// 
			this.lblHeader.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblHeader.Appearance.Options.UseFont = true;
			this.lblHeader.Location = new System.Drawing.Point(12, 35);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(174, 16);
			this.lblHeader.TabIndex = 10;
			this.lblHeader.Text = "EVALUATION VERSION NOTE";
			// 
			// barManager1
			// 
			this.barManager1.AllowCustomization = false;
			this.barManager1.AllowMoveBarOnToolbar = false;
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this.bar1 });
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.DockControls.Add(this.standaloneBarDockControl1);
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { this.btnHome, this.btnSupport });
			this.barManager1.MaxItemId = 2;
			// 
			// bar1
			// 
			this.bar1.BarName = "Tools";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 0;
			this.bar1.DockStyle = BarDockStyle.Standalone;
			this.bar1.FloatLocation = new System.Drawing.Point(372, 445);
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.btnHome),
				new DevExpress.XtraBars.LinkPersistInfo(this.btnSupport)});
			this.bar1.OptionsBar.AllowQuickCustomization = false;
			this.bar1.OptionsBar.DisableClose = true;
			this.bar1.OptionsBar.DisableCustomization = true;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.OptionsBar.UseWholeRow = true;
			this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
			this.bar1.Text = "Tools";
			// 
			// btnHome
			// 
			this.btnHome.Caption = "www.sampleware.example";
			this.btnHome.Glyph = global::AddIns.Templates.Properties.Resources.home;
			this.btnHome.Hint = "Go to online product page";
			this.btnHome.Id = 0;
			this.btnHome.Name = "btnHome";
			this.btnHome.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnHome_ItemClick);
			// 
			// btnSupport
			// 
			this.btnSupport.Caption = "Support";
			this.btnSupport.Glyph = global::AddIns.Templates.Properties.Resources.ico_support;
			this.btnSupport.Hint = "Write an email to support";
			this.btnSupport.Id = 1;
			this.btnSupport.Name = "btnSupport";
			this.btnSupport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSupport_ItemClick);
			// 
			// trialForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(367, 347);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "trialForm";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "{0} - {1} days left";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.trialForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.trialForm_KeyDown);
			this.panelControl2.ResumeLayout(false);
			this.panelControl1.ResumeLayout(false);
			this.panelControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
