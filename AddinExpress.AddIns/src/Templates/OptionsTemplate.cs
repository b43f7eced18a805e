/*
 * Reusable dialog frame: a user control with thin colored strips on the left, right and top, a
 * content panel filling the middle, and a footer with a free area plus Ok and Cancel buttons.
 * Strip colors and the footer image follow the global DevExpress skin and are reapplied whenever
 * the default look-and-feel raises StyleChanged, which is subscribed on construction and removed
 * on disposal. The inner and bottom panels are exposed so hosts and the designer can place
 * controls in them, and button clicks are forwarded as AdxOkClick and AdxCancelClick.
 */
using System;
using AddinExpress.AddIns.Templates;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using AddinExpress.AddIns.Common.WinAPI;

namespace AddinExpress.AddIns.Templates
{
    [Designer(typeof(OptionsDesigner))]
    public class OptionsTemplate : DevExpress.XtraEditors.XtraUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelControl2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel3;
        public DevExpress.XtraEditors.PanelControl innerPanel;
        public DevExpress.XtraEditors.SimpleButton btnCancel;
        public DevExpress.XtraEditors.SimpleButton btnOk;
        /// <summary>
        /// Transparent footer container: buttomPanel fills it and panelButtons docks right at 140
        /// pixels, so the buttons stay at the right edge.
        /// </summary>
        private System.Windows.Forms.Panel buttomPanelOld;
        public System.Windows.Forms.Panel buttomPanel;
        private System.Windows.Forms.Panel panelButtons;

        public OptionsTemplate()
        {
            InitializeComponent();
            // Applied after InitializeComponent so the current skin overrides the designer colors
            // before the control is shown.
            ApplyDefaultSkinStyle();
            DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += new EventHandler(DefaultLookAndFeel_StyleChanged);
        }

        protected override void Dispose(bool disposing)
        {
            // The default look-and-feel outlives this control, so the handler is removed on every
            // Dispose call, whatever disposing is, to stop updates to disposed panels.
            DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged -= new EventHandler(DefaultLookAndFeel_StyleChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls are added so the footer docks first across the full width, then the side
        /// strips, then the top strip between them; at 250x250 innerPanel is left 238x212 at (6,6).
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.innerPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new System.Windows.Forms.Panel();
            this.buttomPanelOld = new System.Windows.Forms.Panel();
            this.buttomPanel = new System.Windows.Forms.Panel();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.innerPanel)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.buttomPanelOld.SuspendLayout();
            this.panelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(244, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(6, 218);
            this.panel2.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(6, 218);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(6, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(238, 6);
            this.panel3.TabIndex = 1;
            // 
            // innerPanel
            // 
            this.innerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.innerPanel.Location = new System.Drawing.Point(6, 6);
            this.innerPanel.Name = "innerPanel";
            this.innerPanel.Size = new System.Drawing.Size(238, 212);
            this.innerPanel.TabIndex = 4;
            this.innerPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.innerPanel_Paint);
            // 
            // panelControl2
            // 
            this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
            this.panelControl2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelControl2.Controls.Add(this.buttomPanelOld);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 218);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(250, 32);
            this.panelControl2.TabIndex = 5;
            // 
            // buttomPanelOld
            // 
            this.buttomPanelOld.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttomPanelOld.BackColor = System.Drawing.Color.Transparent;
            this.buttomPanelOld.Controls.Add(this.buttomPanel);
            this.buttomPanelOld.Controls.Add(this.panelButtons);
            this.buttomPanelOld.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttomPanelOld.Location = new System.Drawing.Point(0, 0);
            this.buttomPanelOld.Name = "buttomPanelOld";
            this.buttomPanelOld.Size = new System.Drawing.Size(250, 32);
            this.buttomPanelOld.TabIndex = 6;
            // 
            // buttomPanel
            // 
            this.buttomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttomPanel.Location = new System.Drawing.Point(0, 0);
            this.buttomPanel.MinimumSize = new System.Drawing.Size(10, 0);
            this.buttomPanel.Name = "buttomPanel";
            this.buttomPanel.Size = new System.Drawing.Size(110, 32);
            this.buttomPanel.TabIndex = 7;
            this.buttomPanel.TabStop = true;
            // 
            // panelButtons
            // 
            this.panelButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelButtons.Location = new System.Drawing.Point(110, 0);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(140, 32);
            this.panelButtons.TabIndex = 8;
            this.panelButtons.TabStop = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(71, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(63, 23);
            this.btnCancel.TabIndex = 10;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(5, 5);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(63, 23);
            this.btnOk.TabIndex = 9;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // OptionsTemplate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.innerPanel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelControl2);
            this.MinimumSize = new System.Drawing.Size(250, 250);
            this.Name = "OptionsTemplate";
            this.Size = new System.Drawing.Size(250, 250);
            ((System.ComponentModel.ISupportInitialize)(this.innerPanel)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.buttomPanelOld.ResumeLayout(false);
            this.panelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void DefaultLookAndFeel_StyleChanged(object sender, EventArgs e)
        {
            ApplyDefaultSkinStyle();
        }

        /// <summary>
        /// Two named skins each get their own strip color and footer image; any other name, or a
        /// null name, gets the blue and bg_footer_2 set in InitializeComponent.
        /// </summary>
        private void ApplyDefaultSkinStyle()
        {
            if (DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName != null)
            {
                switch (DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName)
                {
                    case "Ixnenex_Black1":
                        {
                            panel1.BackColor = System.Drawing.Color.FromArgb(50, 50, 49);
                            panel2.BackColor = panel1.BackColor;
                            panel3.BackColor = panel1.BackColor;
                            this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_black;
                            this.panelControl2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                            break;
                        }
                    case "Ixnenex_Gray1":
                        {
                            panel1.BackColor = System.Drawing.Color.FromArgb(183, 186, 195);
                            panel2.BackColor = panel1.BackColor;
                            panel3.BackColor = panel1.BackColor;
                            this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_gray;
                            this.panelControl2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                            break;
                        }
                    default:
                        {
                            panel1.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
                            panel2.BackColor = panel1.BackColor;
                            panel3.BackColor = panel1.BackColor;
                            this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
                            this.panelControl2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
                            break;
                        }
                }
            }
            else
            {
                panel1.BackColor = System.Drawing.Color.FromArgb(35, 87, 140);
                panel2.BackColor = panel1.BackColor;
                panel3.BackColor = panel1.BackColor;
                this.panelControl2.BackgroundImage = global::AddIns.Templates.Properties.Resources.bg_footer_2;
                this.panelControl2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            }
        }

        /// <summary>
        /// Content serialization makes the designer save the panel's child controls instead of
        /// swapping the reference.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public DevExpress.XtraEditors.PanelControl InnerPanel
        {
            get { return this.innerPanel; }
            set { this.innerPanel = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public System.Windows.Forms.Panel ButtomPanel
        {
            get { return this.buttomPanel; }
            set { this.buttomPanel = value; }
        }

        public delegate void ClickEventHandler(object sender, EventArgs e);
        /// <summary>
        /// The empty default handlers let the click methods below call Invoke with no null check.
        /// </summary>
        public event ClickEventHandler AdxOkClick = delegate { };
        public event ClickEventHandler AdxCancelClick = delegate { };

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            AdxOkClick.Invoke(sender, e);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            AdxCancelClick.Invoke(sender, e);
        }

        private void innerPanel_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
