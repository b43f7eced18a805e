/*
 * Shows an About dialog for the RegistratorInfo passed in. The constructor builds the designer
 * layout and then fills its title and version placeholders from that info. Each toolbar button
 * hands one of its strings to the shell, and the Help button passes the help string to
 * adxHtmlHelp.ShowHelp.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace AddinExpress.AddIns.Templates
{
	/// <summary>
	/// The About dialog: product name and version, the home page, buy and support links and the
	/// help file of the RegistratorInfo it is given, in the frame of the evaluation note.
	/// </summary>
	public class aboutForm : System.Windows.Forms.Form
	{
		private AddinExpress.AddIns.Templates.RegistratorInfo Info;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelControl1;
		private System.Windows.Forms.Panel panelControl2;
		private System.Windows.Forms.PictureBox picLogo;
		private LabelControl lblProduct;
		private LabelControl lblVersion;
		private SimpleButton btnHelp;
		private SimpleButton btnClose;
		private BarManager barManager1;
		private Bar bar1;
		private BarButtonItem btnHome;
		private BarButtonItem btnBuy;
		private BarButtonItem btnSupport;
		private StandaloneBarDockControl standaloneBarDockControl1;

		public aboutForm(AddinExpress.AddIns.Templates.RegistratorInfo info)
		{
			InitializeComponent();
			this.Info = info;
			this.Text = string.Format(this.Text, this.Info.ProductName);
			lblProduct.Text = this.Info.ProductName;
			lblVersion.Text = string.Format(lblVersion.Text, this.Info.ProductVersion);
		}

		private void btnHome_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Process.Start hands the string to the shell, so a web address opens in the default
			// browser and a mailto: string in the mail client.
			System.Diagnostics.Process.Start(Info.ProductHomePage);
		}

		private void btnBuy_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			System.Diagnostics.Process.Start(Info.ProductBuyPage);
		}

		private void btnSupport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			System.Diagnostics.Process.Start(Info.SupportMailAddress);
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			Common.OL.adxHtmlHelp.ShowHelp(Info.ProductHelpString);
		}

		protected override void Dispose(bool disposing)
		{
			// components holds barManager1, so disposing the form disposes the toolbar manager
			// with it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panelControl1 = new System.Windows.Forms.Panel();
			this.panelControl2 = new System.Windows.Forms.Panel();
			this.picLogo = new System.Windows.Forms.PictureBox();
			this.lblProduct = new DevExpress.XtraEditors.LabelControl();
			this.lblVersion = new DevExpress.XtraEditors.LabelControl();
			this.btnHelp = new DevExpress.XtraEditors.SimpleButton();
			this.btnClose = new DevExpress.XtraEditors.SimpleButton();
			this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.btnHome = new DevExpress.XtraBars.BarButtonItem();
			this.btnBuy = new DevExpress.XtraBars.BarButtonItem();
			this.btnSupport = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.BackgroundImage = global::AddIns.Templates.Properties.Resources.about_pane_bg_xl;
			this.panelControl1.BackgroundImageLayout = ImageLayout.Stretch;
			this.panelControl1.Controls.Add(this.picLogo);
			this.panelControl1.Controls.Add(this.lblProduct);
			this.panelControl1.Controls.Add(this.lblVersion);
			this.panelControl1.Controls.Add(this.btnHelp);
			this.panelControl1.Dock = DockStyle.Fill;
			// 
			// picLogo
			// 
			this.picLogo.Image = global::AddIns.Templates.Properties.Resources.logo;
			this.picLogo.Location = new System.Drawing.Point(12, 12);
			this.picLogo.Size = new System.Drawing.Size(48, 48);
			// 
			// lblProduct
			// 
			this.lblProduct.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Appearance.Options.UseFont = true;
			this.lblProduct.Location = new System.Drawing.Point(72, 16);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(340, 34);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(72, 56);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(340, 16);
			this.lblVersion.Text = "Version {0}";
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(72, 88);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 25);
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// panelControl2
			// 
			this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
			this.panelControl2.BackgroundImageLayout = ImageLayout.Stretch;
			this.panelControl2.Controls.Add(this.standaloneBarDockControl1);
			this.panelControl2.Controls.Add(this.btnClose);
			this.panelControl2.Dock = DockStyle.Bottom;
			this.panelControl2.Size = new System.Drawing.Size(420, 32);
			// 
			// standaloneBarDockControl1
			// 
			this.standaloneBarDockControl1.Location = new System.Drawing.Point(7, 3);
			this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
			this.standaloneBarDockControl1.Size = new System.Drawing.Size(320, 24);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(340, 4);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 25);
			this.btnClose.Text = "Close";
			// 
			// barManager1
			// 
			this.barManager1.AllowCustomization = false;
			this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this.bar1 });
			this.barManager1.DockControls.Add(this.standaloneBarDockControl1);
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] { this.btnHome, this.btnBuy, this.btnSupport });
			this.barManager1.MaxItemId = 3;
			// 
			// bar1
			// 
			this.bar1.BarName = "Tools";
			this.bar1.DockStyle = BarDockStyle.Standalone;
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.btnHome),
				new DevExpress.XtraBars.LinkPersistInfo(this.btnBuy),
				new DevExpress.XtraBars.LinkPersistInfo(this.btnSupport)});
			this.bar1.StandaloneBarDockControl = this.standaloneBarDockControl1;
			this.bar1.Text = "Tools";
			// 
			// btnHome
			// 
			this.btnHome.Caption = "Home page";
			this.btnHome.Glyph = global::AddIns.Templates.Properties.Resources.home;
			this.btnHome.Hint = "Go to online product page";
			this.btnHome.Id = 0;
			this.btnHome.Name = "btnHome";
			this.btnHome.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btnHome.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnHome_ItemClick);
			// 
			// btnBuy
			// 
			this.btnBuy.Caption = "Buy";
			this.btnBuy.Glyph = global::AddIns.Templates.Properties.Resources.key;
			this.btnBuy.Hint = "Buy a license online";
			this.btnBuy.Id = 1;
			this.btnBuy.Name = "btnBuy";
			this.btnBuy.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btnBuy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnBuy_ItemClick);
			// 
			// btnSupport
			// 
			this.btnSupport.Caption = "Support";
			this.btnSupport.Glyph = global::AddIns.Templates.Properties.Resources.ico_support;
			this.btnSupport.Hint = "Write an email to support";
			this.btnSupport.Id = 2;
			this.btnSupport.Name = "btnSupport";
			this.btnSupport.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btnSupport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSupport_ItemClick);
			// 
			// aboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(420, 160);
			this.Controls.Add(this.panelControl1);
			this.Controls.Add(this.panelControl2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "aboutForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "About {0}";
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
