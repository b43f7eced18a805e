/*
 * A clickable banner control that counts how often it is created, keeping that count and a clicked
 * flag as DWORD values under a per-user registry key. The constructor hides the banner once the
 * flag is set and otherwise raises the count. Reading the count at 10 or more opens the page in
 * GotoFacebook as if clicked. A click opens that page, sets the flag and hides the banner, so
 * later instances stay hidden.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;

namespace AddinExpress.AddIns.Templates
{
	/// <summary> Summary description for bnrFacebook. </summary>
	public class bnrFacebook : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Drawing.Image bannerPicture;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The picture fills the control below a 3-pixel top padding, so most clicks land on
		/// pictureBox; both it and the control route clicks to bnrFacebook_Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.BackgroundImageLayout = ImageLayout.Center;
			this.pictureBox.Dock = DockStyle.Fill;
			this.pictureBox.Location = new System.Drawing.Point(0, 3);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(270, 47);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox, "Click to visit our Facebook page and like us \r\nto get access to our special offers\r\n ");
			this.pictureBox.Click += new System.EventHandler(this.bnrFacebook_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.BackColor = System.Drawing.Color.FromArgb(227, 239, 255);
			this.toolTip1.IsBalloon = true;
			// 
			// bnrFacebook
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
			this.Controls.Add(this.pictureBox);
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Name = "bnrFacebook";
			this.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.Size = new System.Drawing.Size(270, 50);
			this.VisibleChanged += new System.EventHandler(this.bnrFacebook_VisibleChanged);
			this.Click += new System.EventHandler(this.bnrFacebook_Click);
			this.BackColorChanged += new System.EventHandler(this.bnrFacebook_BackColorChanged);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		private string registryPath = "Software\\Add-in Express\\User Settings\\Add-ins";

		public string GotoFacebook
		{
			get
			{
				return this.gotoFacebook;
			}
			set
			{
				this.gotoFacebook = value;
			}
		}

		private string gotoFacebook = "http://www.facebook.com/sampleware";

		public System.Drawing.Image BannerPicture
		{
			get
			{
				return bannerPicture;
			}
			set
			{
				this.bannerPicture = value;
				this.pictureBox.BackgroundImage = value;
			}
		}

		internal short StartsCount
		{
			get
			{
				if (this.DesignMode)
				{ return 0; }
				RegistryKey regSubKey = null;
				// Creating and then closing the key makes sure it exists, so the read-only open
				// below returns a key and a first run reads the default 0.
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.registryPath).Close();
				regSubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.registryPath, false);
				if (regSubKey != null)
				{
					// Reading has a side effect: with a stored count of 10 and the flag not yet
					// set, this opens the page and sets the flag before returning 10.
					if (Convert.ToInt16(regSubKey.GetValue("StartsCount", Convert.ToInt16(0))) >= 10)
					{
						if (!this.LikeUsClicked && !this.DesignMode)
						{
							this.OnClickBanner();
						}
					}

					using (regSubKey)
						return Convert.ToInt16(regSubKey.GetValue("StartsCount", Convert.ToInt16(0)));
				}
				else
				{ return 0; }
			}
			set
			{
				RegistryKey regSubKey = null;
				// Opened writable without creating it; if the key is missing, the value is not
				// stored.
				regSubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.registryPath, true);
				if (regSubKey != null)
				{
					regSubKey.SetValue("StartsCount", Convert.ToInt16(value), RegistryValueKind.DWord);
					regSubKey.Close();
				}
			}
		}
		internal bool LikeUsClicked
		{
			get
			{
				if (this.DesignMode)
				{ return false; }
				RegistryKey regSubKey = null;
				Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.registryPath).Close();
				regSubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.registryPath, false);
				if (regSubKey != null)
				{
					using (regSubKey)
						return Convert.ToBoolean(regSubKey.GetValue("bLikeUsClicked", Convert.ToInt16(false)));
				}
				else
				{ return false; }
			}
			set
			{
				RegistryKey regSubKey = null;
				regSubKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.registryPath, true);
				if (regSubKey != null)
				{
					regSubKey.SetValue("bLikeUsClicked", Convert.ToInt16(value), RegistryValueKind.DWord);
					regSubKey.Close();
				}
			}
		}

		public bnrFacebook()
		{
			InitializeComponent();
			// DesignMode is not yet set inside a constructor, so the usage mode decides whether to
			// touch the registry.
			if (System.ComponentModel.LicenseManager.UsageMode != System.ComponentModel.LicenseUsageMode.Designtime)
			{
				this.Visible = !this.LikeUsClicked;
				if (!this.LikeUsClicked)
				{
					// Calls the getter, then the setter. A stored 9 reads 9 and writes 10; on the
					// next creation the getter sees 10 and acts as a banner click.
					this.StartsCount++;
				}
			}
		}

		private void OnClickBanner()
		{
			System.Diagnostics.Process.Start(this.GotoFacebook);
			this.LikeUsClicked = true;
			this.Visible = false;
		}

		private void bnrFacebook_Click(object sender, System.EventArgs e)
		{
			if (!this.DesignMode)
			{
				this.OnClickBanner();
			}
		}

		private void bnrFacebook_VisibleChanged(object sender, System.EventArgs e)
		{

		}

		private void bnrFacebook_BackColorChanged(object sender, System.EventArgs e)
		{

		}
	}
}
