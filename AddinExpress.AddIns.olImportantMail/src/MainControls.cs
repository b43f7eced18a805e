/*
 * Provides the pane's whole user interface. It paints a caption strip with close and min/max
 * buttons and two count links, plus a two-tab frame. Inside the frame it hosts one DevExpress tree
 * listing matched messages and one listing text rules, with an add-rule panel under the rules
 * list. All data comes from AddinModule.CurrentInstance.Tasks: RefreshAlerts and RefreshRules fill
 * the trees, and every user change goes back through Tasks, followed by FullRefreshActiveWaitings
 * so every pane refreshes. ResizeBaseRectangles computes the rectangles that painting, child
 * layout and mouse hit-testing all read. Hover, pressed and tooltip flags are private state whose
 * setters repaint only the affected region.
 */
namespace AddinExpress.AddIns.olImportantMail
{
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using AddinExpress.MSO;
    using AddinExpress.OL;
    using IO = System.IO;
    using DevExpress.XtraBars;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.Columns;

    public partial class MainControls : UserControl
    {
        /// <summary>
        /// Pane that hosts this control. While it is null, Minimized reads false. It is also passed
        /// to FullRefreshActiveWaitings after every data change made here.
        /// </summary>
        internal OutlookPane ParentPane;
        /// <summary>
        /// Caption link fonts, created in the constructor and disposed in Dispose. DrawCaptionLink
        /// receives both and picks the underlined one for the hovered link.
        /// </summary>
        private Font LinksFont;
        private Font LinksOverFont;

        /// <summary>
        /// Set only at the end of the constructor. Until then AlertsTree_ColumnChanged ignores
        /// column changes, so the constructor's restoring of saved column positions is not written
        /// straight back to settings.
        /// </summary>
        private bool InitializeComplete;

        /// <summary>
        /// Client-coordinate layout rectangles, rebuilt by ResizeBaseRectangles on every paint and
        /// resize. OnMouseMove, OnMouseClick, OnMouseDoubleClick and the partial Invalidate calls
        /// all read them, so before the first layout they are empty and no hit test can match.
        /// </summary>
        private Rectangle CaptionRectangle;
        private Rectangle CloseButtonRectangle;
        private Rectangle MinMaxButtonRectangle;
        private Rectangle IconRectangle;
        private Rectangle CaptionTextRectangle;
        private Rectangle AlertsLinkRectangle;
        private Rectangle RulesLinkRectangle;

        /// <summary>
        /// TabRectangle is the framed content area that holds the trees and the add panel. The two
        /// tab headers sit on its top edge, inside the gap below the caption.
        /// </summary>
        private Rectangle AlertsTabRectangle;
        private Rectangle RulesTabRectangle;
        private Rectangle TabRectangle;

        /// <summary>
        /// Starts on Rules. The setter below skips equal values, so assigning Rules while it is
        /// already active neither re-lays out nor repaints anything.
        /// </summary>
        private TabPages activePage = TabPages.Rules;
        internal TabPages ActivePage
        {
            get
            {
                return this.activePage;
            }
            set
            {
                if (this.activePage != value)
                {
                    this.activePage = value;
                    // Visibility is fixed first, then only the two headers and the frame are
                    // repainted. That is enough for the active-tab highlight and the empty-state
                    // text drawn by DrawNoString to change.
                    ActivateActivePage();
                    this.Invalidate(this.AlertsTabRectangle);
                    this.Invalidate(this.RulesTabRectangle);
                    this.Invalidate(this.TabRectangle);
                }
            }
        }

        /// <summary>
        /// Picks which children are visible from the two counts. The alerts tree shows only when
        /// there is at least one match. The rules tree shows only when some rule is not cancelled.
        /// The add panel always shows on Rules. When a tree is hidden, OnPaint draws the
        /// empty-state text through DrawNoString, which receives the same two flags.
        /// </summary>
        private void ActivateActivePage()
        {
            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            bool isAddNew = false;
            // isAddNew means no live rules at all, counting disabled ones as live; RulesLink
            // counts only enabled ones.
            if (Tasks.CountNotCancelled == 0)
            {
                isAddNew = true;
            }

            bool isAlerts = false;
            if (Tasks.FindCount == 0)
            {
                isAlerts = true;
            }

            if (this.ActivePage == TabPages.Alerts)
            {
                this.AddPanel.Visible = false;
                this.RulesTree.Visible = false;
                if (!isAlerts)
                {
                    this.AlertsTree.Visible = true;
                }
                else
                {
                    this.AlertsTree.Visible = false;
                }
            }
            else if (this.ActivePage == TabPages.Rules)
            {
                this.AlertsTree.Visible = false;
                if (!isAddNew)
                {
                    this.RulesTree.Visible = true;
                }
                else
                {
                    this.RulesTree.Visible = false;
                }
                this.AddPanel.Visible = true;
                // Child positions inside AddPanel are recomputed here only while the control is
                // visible. Later size changes reach SetAddPanelChildsLocations through
                // AddPanel_SizeChanged.
                if (this.Visible)
                {
                    this.SetAddPanelChildsLocations();
                }
            }
        }

        internal void ActivateAlertsTab()
        {
            // Setting ActivePage first runs ActivateActivePage, which makes the tree visible if it
            // has rows; only then can Focus and Select take effect on it.
            this.ActivePage = TabPages.Alerts;
            this.AlertsTree.Focus();
            this.AlertsTree.Select();
        }

        internal void ActivateRulesTab()
        {
            // Same order as ActivateAlertsTab: the page switch decides RulesTree visibility before
            // focus is requested.
            this.ActivePage = TabPages.Rules;
            this.RulesTree.Focus();
            this.RulesTree.Select();
        }

        /// <summary>
        /// Switches to Rules and places the caret in the add-rule box only when there are neither
        /// live rules nor alerts, so an empty setup lands directly on the input. Otherwise the
        /// current page and focus are left alone.
        /// </summary>
        internal void ActivateRulesTabIfNullable()
        {
            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            if (Tasks.CountNotCancelled == 0 && Tasks.FindCount == 0)
            {
                this.ActivePage = TabPages.Rules;
                this.cmbAddRule.Focus();
                this.cmbAddRule.Select();
            }
        }

        internal bool Minimized
        {
            get
            {
                // Follows the hosting pane's state; a control without a pane is treated as
                // maximized.
                return this.ParentPane != null && this.ParentPane.Minimized;
            }
        }

        /// <summary>
        /// While minimized, every child is hidden so only the painted caption strip remains. On
        /// restore, ActivateActivePage decides again which tree and panel to show instead of
        /// showing all of them. The full Invalidate is needed because OnPaint draws a different
        /// background in each state.
        /// </summary>
        internal void SetMinimized()
        {
            if (Minimized)
            {
                this.IxneNexButtonsDock.Visible = false;
                this.RulesTree.Visible = false;
                this.AlertsTree.Visible = false;
                this.AddPanel.Visible = false;
            }
            else
            {
                this.IxneNexButtonsDock.Visible = true;
                ActivateActivePage();
            }
            this.Invalidate();
        }

        internal Editions Edition
        {
            get
            {
                return AddinModule.CurrentInstance.Edition;
            }
        }

        /// <summary>
        /// Cursor used over clickable areas. A Reg with NormalCursor set always gives the standard
        /// hand. Otherwise the Halloween edition uses its own cursor when one was loaded, and every
        /// other case falls back to the hand.
        /// </summary>
        private Cursor HandCursor
        {
            get
            {
                if (AddinModule.CurrentInstance.Reg != null && AddinModule.CurrentInstance.Reg.NormalCursor)
                {
                    return Cursors.Hand;
                }
                else if (Edition == Editions.Halloween && AddinModule.CurrentInstance.HalloweenCursor != null)
                {
                    return AddinModule.CurrentInstance.HalloweenCursor;
                }
                else
                {
                    return Cursors.Hand;
                }
            }
        }

        /// <summary>
        /// Order matters here. The fonts and ParentPane are set before InitializeComponent. Edition
        /// images replace the defaults after it. SetDpiScaling needs the created controls. Saved
        /// column positions are applied while InitializeComplete is still false, and the last line
        /// turns on saving of column changes.
        /// </summary>
        public MainControls(OutlookPane parentPane)
        {
            Log.AddMessage(" #### MainControls.MainControls");

            // The caption and tab frame are drawn entirely in OnPaint. Double buffering keeps the
            // frequent small invalidations from mouse movement from flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);

            this.LinksFont = new System.Drawing.Font("Segoe UI", 9.0f, FontStyle.Regular);
            this.LinksOverFont = new System.Drawing.Font("Segoe UI", 9.0f, FontStyle.Underline);
            this.ParentPane = parentPane;
            InitializeComponent();

            // Editions other than Halloween and NewYear keep the images and glyphs assigned in
            // InitializeComponent.
            if (Edition == Editions.Halloween)
            {
                this.picAddRule.Image = Properties.Resources.plus_h;
                this.btnAMenuMarkAsRead.ImageIndex = 9;
                this.btnAMenuMarkAsUnread.ImageIndex = 8;
            }
            else if (Edition == Editions.NewYear)
            {
                this.picAddRule.Image = Properties.Resources.add_rule_ico;
                this.btnAMenuMarkAsRead.ImageIndex = 12;
                this.btnAMenuMarkAsUnread.ImageIndex = 11;
                this.btnSettings.Glyph = Properties.Resources.ny_op_ico;
                this.btnAbout.Glyph = Properties.Resources.ny_ab_ico;
                this.btnHelp.Glyph = Properties.Resources.ny_he_ico;
                this.btnSupport.Glyph = Properties.Resources.ny_su_ico;
            }

            SetDpiScaling();

            // Restores the column order saved by AlertsTree_ColumnChanged. Because
            // InitializeComplete is still false, these assignments raise no save.
            AlertsTree.Columns["From"].VisibleIndex = AddinSettings.FromColumnPosition;
            AlertsTree.Columns["Subject"].VisibleIndex = AddinSettings.SubjectColumnPosition;
            AlertsTree.Columns["ReceivedTime"].VisibleIndex = AddinSettings.ReceivedColumnPosition;
            AlertsTree.Columns["Folder"].VisibleIndex = AddinSettings.FolderColumnPosition;
            AlertsTree.Columns["Rule"].VisibleIndex = AddinSettings.RuleColumnPosition;

            // Removes the empty placeholder rows that InitializeComponent appends to each tree
            // before the real data is loaded.
            AlertsTree.ClearNodes();
            RefreshAlerts();
            RulesTree.ClearNodes();
            RefreshRules();

            // Within this control only the constructor copies the saved list into the dropdown.
            // Entries that AddNewRule later adds to AddinSettings.AutoCompleteCustomSource are
            // saved but not added to cmbAddRule here.
            if (AddinSettings.AutoCompleteCustomSource != null)
            {
                cmbAddRule.Properties.Items.AddRange(AddinSettings.AutoCompleteCustomSource.ToArray());
            }

            InitializeComplete = true;
        }

        internal void DoColorSchemeChanged(OfficeColorScheme theme)
        {
            switch (theme)
            {
            }
        }

        /// <summary>
        /// Convenience overload. It creates and disposes a Graphics on every call, so paint code
        /// that already holds one passes it to the other overload instead.
        /// </summary>
        private int GetSizeFromDpiInt(int BaseSize)
        {
            using (Graphics graphics = this.CreateGraphics())
            {
                return GetSizeFromDpiInt(graphics, BaseSize);
            }
        }

        /// <summary>
        /// Scales a size given at 96 DPI by the horizontal DPI, and Convert.ToInt32 rounds to the
        /// nearest integer with ties to even. For example, 28 at 120 DPI gives 28 × 1.25 = 35, and
        /// 11 at 144 DPI gives 16.5, which rounds to 16.
        /// </summary>
        private int GetSizeFromDpiInt(Graphics g, int BaseSize)
        {
            float returnSize = BaseSize * (g.DpiX / 96);
            return Convert.ToInt32(returnSize);
        }

        /// <summary>
        /// Runs once, from the constructor. It multiplies the sizes the controls currently have, so
        /// running it a second time would scale them twice. For example, at 144 DPI the 16x16
        /// picAddRule becomes 24x24.
        /// </summary>
        private void SetDpiScaling()
        {
            using (Graphics g = this.CreateGraphics())
            {
                AlertsTree.ColumnPanelRowHeight = GetSizeFromDpiInt(g, 26);
                AlertsTree.RowHeight = GetSizeFromDpiInt(g, 28);
                RulesTree.RowHeight = GetSizeFromDpiInt(g, 28);

                tlcDeleteRule.Width = GetSizeFromDpiInt(g, 35);
                tlcDeleteButton.Width = GetSizeFromDpiInt(g, 35);
                // Only the 12-pixel check glyph is scaled and the 10-pixel margin stays fixed, so
                // at 144 DPI the column is 18 + 10 = 28 wide.
                tlcCheckBox.Width = GetSizeFromDpiInt(g, 12) + 10;

                IxneNexButtonsDock.Size = new Size(GetSizeFromDpiInt(g, 100), GetSizeFromDpiInt(g, 26));

                this.picAddRule.Size = new Size(GetSizeFromDpiInt(g, this.picAddRule.Size.Width), GetSizeFromDpiInt(g, this.picAddRule.Size.Height));
                this.picAddRule.MinimumSize = new Size(GetSizeFromDpiInt(g, this.picAddRule.MinimumSize.Width), GetSizeFromDpiInt(g, this.picAddRule.MinimumSize.Height));
                this.picAddRule.MaximumSize = new Size(GetSizeFromDpiInt(g, this.picAddRule.MaximumSize.Width), GetSizeFromDpiInt(g, this.picAddRule.MaximumSize.Height));
                this.cmbAddRule.MinimumSize = new Size(GetSizeFromDpiInt(g, this.cmbAddRule.MinimumSize.Width), GetSizeFromDpiInt(g, this.cmbAddRule.MinimumSize.Height));
                this.cmbAddRule.MaximumSize = new Size(GetSizeFromDpiInt(g, this.cmbAddRule.MaximumSize.Width), GetSizeFromDpiInt(g, this.cmbAddRule.MaximumSize.Height));
                this.btnAddRule.MinimumSize = new Size(GetSizeFromDpiInt(g, this.btnAddRule.MinimumSize.Width), GetSizeFromDpiInt(g, this.btnAddRule.MinimumSize.Height));
                this.btnAddRule.MaximumSize = new Size(GetSizeFromDpiInt(g, this.btnAddRule.MaximumSize.Width), GetSizeFromDpiInt(g, this.btnAddRule.MaximumSize.Height));
            }
        }

        /// <summary>
        /// Caption text for the alerts count, reading 0 when Tasks is missing. Its measured width
        /// sizes AlertsLinkRectangle, so a change in the count also shifts the Rules link to its
        /// right.
        /// </summary>
        public string AlertsLink
        {
            get
            {
                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                if (Tasks != null)
                {
                    return string.Format("Alerts: {0}", Tasks.FindCount);
                }
                else
                {
                    return string.Format("Alerts: {0}", 0);
                }
            }
        }

        /// <summary>
        /// Counts rules that are both not cancelled and enabled. Disabled rules are left out of
        /// this number, yet they still keep the rules tree visible in ActivateActivePage.
        /// </summary>
        public string RulesLink
        {
            get
            {
                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                if (Tasks != null)
                {
                    return string.Format("Rules: {0}", Tasks.CountNotCancelledAndEnabled);
                }
                else
                {
                    return string.Format("Rules: {0}", 0);
                }
            }
        }

        /// <summary>
        /// Convenience overload for callers without a paint Graphics, such as OnClientSizeChanged.
        /// </summary>
        private void ResizeBaseRectangles()
        {
            using (Graphics g = this.CreateGraphics())
            {
                ResizeBaseRectangles(g);
            }
        }

        /// <summary>
        /// Lays out the caption strip left to right: the icon (36 wide), the caption text (155),
        /// then the Alerts and Rules links, each as wide as its measured text plus 15 on both
        /// sides. Close and min/max, 28 wide each, are anchored at the right edge. All constants
        /// are at 96 DPI and scaled.
        /// </summary>
        private void ResizeBaseRectangles(Graphics g)
        {
            this.CaptionRectangle = new Rectangle(this.DisplayRectangle.X, this.DisplayRectangle.Y, this.DisplayRectangle.Width, GetSizeFromDpiInt(32));
            // Close sits flush with the right edge and min/max directly to its left. Both take the
            // full caption height.
            this.CloseButtonRectangle = new Rectangle(this.CaptionRectangle.X + this.DisplayRectangle.Width - GetSizeFromDpiInt(28), this.CaptionRectangle.Y, GetSizeFromDpiInt(28), this.CaptionRectangle.Height);
            this.MinMaxButtonRectangle = new Rectangle(this.CloseButtonRectangle.X - GetSizeFromDpiInt(28), this.CaptionRectangle.Y, GetSizeFromDpiInt(28), GetSizeFromDpiInt(32));
            this.IconRectangle = new Rectangle(this.CaptionRectangle.X, this.CaptionRectangle.Y, GetSizeFromDpiInt(36), this.CaptionRectangle.Height);
            this.CaptionTextRectangle = new Rectangle(this.IconRectangle.Right, this.CaptionRectangle.Y, GetSizeFromDpiInt(155), this.CaptionRectangle.Height);

            // Link widths follow the live text, so a change in a count changes the rectangles on
            // the next layout.
            SizeF alertsTextSize = g.MeasureString(AlertsLink, LinksFont);
            this.AlertsLinkRectangle = new Rectangle(this.CaptionTextRectangle.Right, this.CaptionRectangle.Y, Convert.ToInt32(alertsTextSize.Width) + GetSizeFromDpiInt(15) * 2, this.CaptionRectangle.Height);
            SizeF rulesTextSize = g.MeasureString(RulesLink, LinksFont);
            this.RulesLinkRectangle = new Rectangle(this.AlertsLinkRectangle.Right, this.CaptionRectangle.Y, Convert.ToInt32(rulesTextSize.Width) + GetSizeFromDpiInt(15) * 2, this.CaptionRectangle.Height);

            // Below the 32-high caption and a 40-high gap comes the frame, inset 11 at the left,
            // right and bottom. For example, at 96 DPI in a 641x303 control it is (11, 72, 619,
            // 220), since 641 − 22 = 619 and 303 − 32 − 40 − 11 = 220.
            this.TabRectangle = new Rectangle(this.DisplayRectangle.X + GetSizeFromDpiInt(11), this.CaptionRectangle.Bottom + GetSizeFromDpiInt(40), this.DisplayRectangle.Width - GetSizeFromDpiInt(11) * 2, this.DisplayRectangle.Height - this.CaptionRectangle.Height - GetSizeFromDpiInt(40) - GetSizeFromDpiInt(11));

            // The 75x27 headers sit directly on top of the frame, the first 9 in from its left and
            // the second 1 pixel after it. With the frame above at 96 DPI: Alerts (20, 45, 75, 27)
            // and Rules (96, 45, 75, 27).
            this.AlertsTabRectangle = new Rectangle(this.TabRectangle.X + GetSizeFromDpiInt(9), this.TabRectangle.Y - GetSizeFromDpiInt(27), GetSizeFromDpiInt(75), GetSizeFromDpiInt(27));
            this.RulesTabRectangle = new Rectangle(this.AlertsTabRectangle.Right + GetSizeFromDpiInt(1), this.AlertsTabRectangle.Y, this.AlertsTabRectangle.Width, this.AlertsTabRectangle.Height);
        }

        /// <summary>
        /// Rebuilds the layout with the paint Graphics first, so drawing and later hit tests share
        /// the same rectangles. The skin follows the edition and is Black by default. When
        /// minimized, only the caption elements are drawn. When maximized, the frame, its
        /// empty-state text and the tab headers are drawn too.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            ResizeBaseRectangles(e.Graphics);

            Skins skin = Skins.Black;
            if (Edition == Editions.Halloween)
            {
                skin = Skins.Halloween;
            }
            else if (Edition == Editions.NewYear)
            {
                skin = Skins.NewYear;
            }

            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;

            // isHighlighted (any alerts) and isAlerts (no alerts) are opposites, both derived from
            // FindCount. Highlighting switches the background, buttons, caption, links and
            // separators to their highlighted look.
            bool isHighlighted = false;
            if (Tasks.FindCount > 0)
            {
                isHighlighted = true;
            }

            bool isAddNew = false;
            // Same rule as in ActivateActivePage, so the empty-state text drawn here matches the
            // tree that was hidden there.
            if (Tasks.CountNotCancelled == 0)
            {
                isAddNew = true;
            }

            bool isAlerts = false;
            if (Tasks.FindCount == 0)
            {
                isAlerts = true;
            }

            // Stays empty unless the edition draws its own image; it is then passed to
            // DrawEditionLight for both links.
            Rectangle editionImageRectangle = new Rectangle(0, 0, 0, 0);
            if (Minimized)
            {
                AddinPainter.DrawMinimizedPaneBackground(this.DisplayRectangle, e.Graphics, skin, isHighlighted);
                if (Edition == Editions.Halloween || Edition == Editions.NewYear)
                {
                    editionImageRectangle = AddinPainter.DrawEditionImage(this.DisplayRectangle, e.Graphics, skin, isHighlighted, Minimized);
                }
            }
            else
            {
                Rectangle skinBmp = ResourcesManager.GetSkinPart(SkinParts.IconImage);
                // Centres the scaled skin icon inside IconRectangle, shifted 1 pixel right. Only
                // its X is used, as the left end of the caption underline.
                Rectangle iconImageRectangle = new Rectangle(this.IconRectangle.X + (this.IconRectangle.Width - GetSizeFromDpiInt(e.Graphics, skinBmp.Width)) / 2 + 1, this.IconRectangle.Y + (this.IconRectangle.Height - GetSizeFromDpiInt(e.Graphics, skinBmp.Height)) / 2, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), GetSizeFromDpiInt(e.Graphics, skinBmp.Height));

                skinBmp = ResourcesManager.GetSkinPart(SkinParts.CloseButton);
                // Starts 6 pixels inside the close button. Only its Right edge is used, as the
                // right end of the caption underline; its Y is not read.
                Rectangle closeRectangle = new Rectangle(this.CloseButtonRectangle.X + GetSizeFromDpiInt(e.Graphics, 6), this.CloseButtonRectangle.Y + (this.Bounds.Height - GetSizeFromDpiInt(e.Graphics,skinBmp.Height)) / 2, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), GetSizeFromDpiInt(e.Graphics, skinBmp.Height));

                AddinPainter.DrawMaximizedPaneBackground(this.DisplayRectangle, e.Graphics, skin, isHighlighted);

                // Two one-pixel lines, darker at Bottom − 1 and lighter at Bottom, form an etched
                // separator under the caption. NewYear swaps in its own pair of colours.
                Color blueMarkLineColor = Color.FromArgb(36, 38, 38);
                Color blueLightLineColor = Color.FromArgb(89, 92, 92);
                if (Edition == Editions.NewYear)
                {
                    blueMarkLineColor = Color.FromArgb(50, 94, 142);
                    blueLightLineColor = Color.FromArgb(91, 138, 189);
                }
                // The pens are created on every paint and disposed right after their two lines are
                // drawn.
                Pen blueMarkPen = new Pen(blueMarkLineColor);
                Pen blueLightPen = new Pen(blueLightLineColor);
                e.Graphics.DrawLine(blueMarkPen, new Point(iconImageRectangle.X, this.CaptionRectangle.Bottom - 1), new Point(closeRectangle.Right, this.CaptionRectangle.Bottom - 1));
                e.Graphics.DrawLine(blueLightPen, new Point(iconImageRectangle.X, this.CaptionRectangle.Bottom), new Point(closeRectangle.Right, this.CaptionRectangle.Bottom));
                blueMarkPen.Dispose();
                blueMarkPen = null;
                blueLightPen.Dispose();
                blueLightPen = null;

                if (Edition == Editions.Halloween || Edition == Editions.NewYear)
                {
                    editionImageRectangle = AddinPainter.DrawEditionImage(this.DisplayRectangle, e.Graphics, skin, isHighlighted, Minimized);
                }
                AddinPainter.DrawTabBackground(this.TabRectangle, e.Graphics, skin, this.ActivePage);
                AddinPainter.DrawNoString(this.TabRectangle, e.Graphics, skin, this.ActivePage, isAddNew, isAlerts);
                // The bool marks the active header so DrawTab can draw it raised or selected.
                AddinPainter.DrawTab(this.AlertsTabRectangle, "Alerts", e.Graphics, skin, this.ActivePage == TabPages.Alerts);
                AddinPainter.DrawTab(this.RulesTabRectangle, "Rules", e.Graphics, skin, this.ActivePage == TabPages.Rules);
            }
            // These are drawn in both states and use the hover and pressed flags that the mouse
            // handlers keep.
            AddinPainter.DrawCloseButton(this.CloseButtonRectangle, e.Graphics, skin, this.IsMouseDownCloseButton, this.IsMouseOverCloseButton, isHighlighted);
            AddinPainter.DrawMinMaxButton(this.MinMaxButtonRectangle, this.CloseButtonRectangle, e.Graphics, skin, this.IsMouseDownMinMaxButton, this.IsMouseOverMinMaxButton, Minimized, isHighlighted);
            AddinPainter.DrawPaneCaption(this.IconRectangle, this.CaptionTextRectangle, e.Graphics, skin, isHighlighted);
            AddinPainter.DrawEditionLight(this.AlertsLinkRectangle, e.Graphics, skin, isHighlighted, editionImageRectangle);
            AddinPainter.DrawCaptionLink(this.AlertsLinkRectangle, e.Graphics, skin, this.IsMouseOverAlertsLink, AlertsLink, LinksFont, LinksOverFont, isHighlighted);
            AddinPainter.DrawEditionLight(this.RulesLinkRectangle, e.Graphics, skin, isHighlighted, editionImageRectangle);
            AddinPainter.DrawCaptionLink(this.RulesLinkRectangle, e.Graphics, skin, this.IsMouseOverRulesLink, RulesLink, LinksFont, LinksOverFont, isHighlighted);

            // Vertical separators after the caption text and after the Alerts link. They start 6
            // below the caption top and are 10 shorter than it. When highlighted, the separator
            // part comes from the Yellow skin bitmap whatever the edition skin; its size is not
            // DPI-scaled.
            Rectangle sep;
            if (isHighlighted)
            {
                sep = ResourcesManager.GetSkinPart(SkinParts.SeparatorYellow);
            }
            else
            {
                sep = ResourcesManager.GetSkinPart(SkinParts.Separator);
            }
            Rectangle destSep = new Rectangle(this.CaptionTextRectangle.Right - sep.Width, this.CaptionRectangle.Y + 6, sep.Width, this.CaptionRectangle.Height - 10);
            if (isHighlighted)
            {
                e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), destSep, sep, GraphicsUnit.Pixel);
            }
            else
            {
                e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), destSep, sep, GraphicsUnit.Pixel);
            }
            destSep = new Rectangle(this.AlertsLinkRectangle.Right - sep.Width, this.CaptionRectangle.Y + 6, sep.Width, this.CaptionRectangle.Height - 10);
            if (isHighlighted)
            {
                e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), destSep, sep, GraphicsUnit.Pixel);
            }
            else
            {
                e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), destSep, sep, GraphicsUnit.Pixel);
            }

            // Called last so Paint subscribers draw over the custom painting.
            base.OnPaint(e);
        }

        /// <summary>
        /// Places the children inside the rectangles from ResizeBaseRectangles, so it must run
        /// after them. The trees are inset 9 horizontally and 11 vertically; the rules tree is 51
        /// shorter to make room for AddPanel, which takes the frame's bottom 51. For example, at 96
        /// DPI with frame (11, 72, 619, 220): trees at (20, 83), alerts 601x198, rules 601x147,
        /// AddPanel at (11, 241).
        /// </summary>
        private void SetControlsSizesAndLocations()
        {
            // Right-aligns the toolbar dock 11 from the right edge so that it sits just above the
            // frame. For example, 641 − 100 − 11 gives X 530 and 72 − 26 gives Y 46 at 96 DPI.
            this.IxneNexButtonsDock.Location = new Point(this.DisplayRectangle.X + this.DisplayRectangle.Width - this.IxneNexButtonsDock.Width - GetSizeFromDpiInt(11), this.TabRectangle.Y - this.IxneNexButtonsDock.Height);

            this.AlertsTree.Location = new Point(this.TabRectangle.X + GetSizeFromDpiInt(9), this.TabRectangle.Y + GetSizeFromDpiInt(11));
            this.RulesTree.Location = this.AlertsTree.Location;
            this.AlertsTree.Size = new Size(this.TabRectangle.Width - GetSizeFromDpiInt(9) * 2, this.TabRectangle.Height - GetSizeFromDpiInt(11) * 2);
            this.RulesTree.Size = new Size(this.TabRectangle.Width - GetSizeFromDpiInt(9) * 2, this.TabRectangle.Height - GetSizeFromDpiInt(11) * 2 - GetSizeFromDpiInt(51));

            this.AddPanel.Location = new Point(this.TabRectangle.X, this.TabRectangle.Bottom - GetSizeFromDpiInt(51));
            this.AddPanel.Size = new Size(this.TabRectangle.Width, this.AddPanel.Height);
        }

        /// <summary>
        /// Rectangles first, then children, because the children read TabRectangle; the full
        /// repaint redraws the caption and frame at the new size.
        /// </summary>
        protected override void OnClientSizeChanged(System.EventArgs e)
        {
            ResizeBaseRectangles();
            SetControlsSizesAndLocations();
            this.Invalidate();

            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// Adds one row, keyed by EntryID, for each matched message that is not already in the
        /// tree. Existing rows are never updated or removed here; FullRefreshData clears the tree
        /// for that. A message matched by two rules appears once and is labelled with the first
        /// rule iterated. The finally block ends the batch update even on the early return.
        /// </summary>
        internal void RefreshAlerts()
        {
            Log.AddMessage(" #### MainControls.RefreshAlerts");

            AlertsTree.BeginUpdate();
            AlertsTree.BeginUnboundLoad();
            try
            {
                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                if (Tasks == null)
                {
                    return;
                }

                foreach (ImportantTask Task in Tasks.Items)
                {
                    foreach (ImportantItem item in Task.Items)
                    {
                        TreeListNode node = AlertsTree.FindNodeByFieldValue("EntryID", item.EntryID);
                        if (node == null)
                        {
                            node = AlertsTree.AppendNode(null, -1);
                            node.SetValue(tlcEntryID, item.EntryID);
                            // Shows the sender's display name and falls back to From when the name
                            // is null or empty.
                            string fromText = item.SenderName != null && item.SenderName != string.Empty ? item.SenderName : item.From;
                            // Weekday abbreviation, then the culture's short date, then 24-hour
                            // time, all taken from the item's received time.
                            string receivedTime = item.ReceivedTime.ToString("ddd ") + item.ReceivedTime.ToShortDateString() + item.ReceivedTime.ToString(" HH:mm");
                            node.SetValue(tlcFrom, fromText);
                            node.SetValue(tlcSubject, item.Subject);
                            node.SetValue(tlcReceivedTime, receivedTime);
                            // The folder name is looked up only when the row is created, so a
                            // message moved later keeps its old folder text until a full refresh.
                            node.SetValue(tlcFolder, Utils.GetMailItemFolderName(item.EntryID));
                            // The Rule column shows the filter text in double quotes.
                            node.SetValue(tlcRule, "\"" + Task.FilterString + "\"");
                        }
                    }
                }
            }
            finally
            {
                AlertsTree.EndUnboundLoad();
                AlertsTree.EndUpdate();
            }
        }

        /// <summary>
        /// Unlike RefreshAlerts, this also updates existing rows, keyed by the rule ID, so edited
        /// text and enabled state appear without a clear. Cancelled rules are skipped, which adds
        /// no row for them but also leaves any existing row in place.
        /// </summary>
        internal void RefreshRules()
        {
            Log.AddMessage(" #### MainControls.RefreshRules");

            RulesTree.BeginUpdate();
            RulesTree.BeginUnboundLoad();
            try
            {
                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                if (Tasks == null)
                {
                    return;
                }

                foreach (ImportantTask Item in Tasks.Items)
                {
                    if (!Item.Cancelled)
                    {
                        TreeListNode node = RulesTree.FindNodeByFieldValue("ID", Item.ID);
                        if (node == null)
                        {
                            node = RulesTree.AppendNode(null, -1);
                            node.SetValue("ID", Item.ID);
                            // Text holds the sentence shown to the user. RuleFilter keeps the raw
                            // filter, which CustomDrawNodeCell needs to bold the filter inside the
                            // sentence and RulesTree_ShownEditor loads into the editor. The
                            // template must stay identical in all three places.
                            node.SetValue("Text", string.Format("Alert me when an e-mail with the text \"{0}\" arrives", Item.FilterString));
                            node.SetValue("RuleFilter", Item.FilterString);
                            // The row check mirrors Enabled; clicking it goes back through
                            // EnableRule.
                            node.Checked = Item.Enabled;
                            node.Expanded = true;
                        }
                        else
                        {
                            node.SetValue("Text", string.Format("Alert me when an e-mail with the text \"{0}\" arrives", Item.FilterString));
                            node.SetValue("RuleFilter", Item.FilterString);
                            node.Checked = Item.Enabled;
                        }
                    }
                }
            }
            finally
            {
                RulesTree.EndUnboundLoad();
                RulesTree.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds both trees from scratch, dropping rows whose rule or message no longer exists.
        /// Clearing discards the existing nodes, so selection, focus and any held node references
        /// become stale.
        /// </summary>
        internal void FullRefreshData()
        {
            RulesTree.ClearNodes();
            AlertsTree.ClearNodes();

            RefreshRules();
            RefreshAlerts();
        }

        /// <summary>
        /// Repaints only the Rules count link area of the caption.
        /// </summary>
        internal void InvalidateRules()
        {
            this.Invalidate(this.RulesLinkRectangle);
        }

        /// <summary>
        /// Repaints only the Alerts count link area of the caption.
        /// </summary>
        internal void InvalidateAlerts()
        {
            this.Invalidate(this.AlertsLinkRectangle);
        }

        /// <summary>
        /// Does nothing when the tree is already in the requested state. Hiding repaints the frame
        /// so the empty-state text appears where the tree was.
        /// </summary>
        internal void ShowHideRulesTree(bool Show)
        {
            if (RulesTree.Visible == Show)
            {
                return;
            }
            RulesTree.Visible = Show;
            if (!RulesTree.Visible)
            {
                this.Invalidate(this.TabRectangle);
            }
        }

        /// <summary>
        /// Same contract as ShowHideRulesTree, for the alerts tree.
        /// </summary>
        internal void ShowHideAlertsTree(bool Show)
        {
            if (AlertsTree.Visible == Show)
            {
                return;
            }
            AlertsTree.Visible = Show;
            if (!AlertsTree.Visible)
            {
                this.Invalidate(this.TabRectangle);
            }
        }

        // Alerts (AlertsTree)

        private bool IsMailNode(TreeListNode NodeToCheck)
        {
            // A row counts as a message row only when its EntryID cell holds a non-empty value.
            // Rules rows and placeholder rows fail this test, so the alert commands skip them.
            if (NodeToCheck == null)
            {
                return false;
            }
            if (NodeToCheck.GetValue("EntryID") != null && NodeToCheck.GetValue("EntryID").ToString() != "")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Read state comes from Tasks.IsUnreadItem by EntryID, not from anything stored on the
        /// row. Rows of any other tree are never reported as unread.
        /// </summary>
        private bool IsUnreadNode(TreeListNode NodeToCheck)
        {
            if (NodeToCheck == null)
            {
                return false;
            }
            if (NodeToCheck.TreeList != this.AlertsTree)
            {
                return false;
            }
            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            if (Tasks != null)
            {
                object entryID = NodeToCheck.GetValue("EntryID");
                return Tasks.IsUnreadItem(entryID.ToString());
            }
            return false;
        }

        public void MarkItemAsRead(TreeListNode node)
        {
            MarkItemAsRead(node, false);
        }

        /// <summary>
        /// With Unread true the message is marked unread, otherwise read. It updates the model,
        /// repaints the row (the bold font and unread skin come from IsUnreadNode while drawing),
        /// sets the row image and refreshes every pane through FullRefreshActiveWaitings.
        /// Non-message rows are ignored.
        /// </summary>
        public void MarkItemAsRead(TreeListNode node, bool Unread)
        {
            Log.AddMessage(" #### MainControls.MarkItemAsRead");

            if (node == null)
            {
                return;
            }

            if (IsMailNode(node))
            {
                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                Tasks.MarkItemAsRead(node.GetValue("EntryID").ToString(), Unread);
                AlertsTree.InvalidateNode(node);
                if (!Unread)
                {
                    node.ImageIndex = 5;
                }
                else
                {
                    node.ImageIndex = 4;
                }

                AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
            }
        }

        /// <summary>
        /// Opens the message in its own window without blocking (Display(false)). It is then marked
        /// read even when it could not be found, after the error box.
        /// </summary>
        public void OpenMailItem(TreeListNode NodeToOpen)
        {
            Log.AddMessage(" #### MainControls.OpenMailItem");

            if (NodeToOpen == null)
            {
                return;
            }

            if (IsMailNode(NodeToOpen))
            {
                string entryID = NodeToOpen.GetValue("EntryID").ToString();
                Microsoft.Office.Interop.Outlook.MailItem mailItem = null;

                try
                {
                    mailItem = Utils.GetMailItemFromEntryID(entryID);

                    if (mailItem != null)
                    {
                        mailItem.Display(false);
                    }
                    else
                    {
                        MessageBox.Show("Can't find mail item", "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    MarkItemAsRead(NodeToOpen);
                }
                finally
                {
                    // Releases the COM reference returned by GetMailItemFromEntryID so the add-in
                    // does not keep the message object alive.
                    if (mailItem != null)
                        Marshal.ReleaseComObject(mailItem);
                    mailItem = null;
                }
            }
        }

        /// <summary>
        /// Switches the active explorer to the message's parent folder. When that folder is already
        /// current, as judged by comparing EntryIDs, the switch is skipped. Only the folder
        /// changes; nothing here selects the message. Every COM object obtained is released in
        /// finally.
        /// </summary>
        public void SelectInExplorer(TreeListNode NodeToSelect)
        {
            Log.AddMessage(" #### MainControls.SelectInExplorer");

            if (NodeToSelect == null)
            {
                return;
            }

            if (IsMailNode(NodeToSelect))
            {
                string entryID = NodeToSelect.GetValue("EntryID").ToString();

                Microsoft.Office.Interop.Outlook.MailItem mailItem = null;
                Microsoft.Office.Interop.Outlook.MAPIFolder folder = null;
                Microsoft.Office.Interop.Outlook.Explorer explorer = null;
                Microsoft.Office.Interop.Outlook.MAPIFolder activeFolder = null;

                // Always true in this method, so every reference taken above is released.
                bool releaseAll = true;

                try
                {
                    mailItem = Utils.GetMailItemFromEntryID(entryID);

                    if (mailItem != null)
                    {
                        folder = mailItem.Parent as Microsoft.Office.Interop.Outlook.MAPIFolder;

                        if (folder != null)
                        {
                            explorer = AddinModule.CurrentInstance.OutlookApp.ActiveExplorer();

                            if (explorer != null)
                            {
                                activeFolder = explorer.CurrentFolder;
                                // Folders are compared by EntryID string, because two separately
                                // obtained COM wrappers for the same folder are different objects.
                                if (activeFolder.EntryID != folder.EntryID)
                                {
                                    explorer.CurrentFolder = folder;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("Can't find mail item", "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    if (releaseAll)
                    {
                        if (mailItem != null)
                            Marshal.ReleaseComObject(mailItem);
                        mailItem = null;
                        if (explorer != null)
                            Marshal.ReleaseComObject(explorer);
                        explorer = null;
                    }
                    if (folder != null)
                        Marshal.ReleaseComObject(folder);
                    folder = null;
                    if (activeFolder != null)
                        Marshal.ReleaseComObject(activeFolder);
                    activeFolder = null;
                }
            }
        }

        //Rules

        public bool RemoveRule(TreeListNode NodeToCancel, bool RemoveNode)
        {
            // Short form that always asks for confirmation.
            return RemoveRule(NodeToCancel, RemoveNode, true);
        }

        /// <summary>
        /// Finds the rule from the row's ID cell; a row with no matching rule returns false without
        /// asking anything. AskQuestion false skips the prompt, which multi-row deletes use after
        /// one shared confirmation. RemoveNode false leaves the row for the caller to delete after
        /// its loop, so the Selection being iterated is not changed. Returns true only when the
        /// rule was cancelled.
        /// </summary>
        public bool RemoveRule(TreeListNode NodeToCancel, bool RemoveNode, bool AskQuestion)
        {
            Log.AddMessage(" #### MainControls.RemoveRule");

            bool Result = false;

            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            ImportantTask ImportantTask_ = Tasks.GetTaskFromID(Convert.ToInt32(NodeToCancel.GetValue("ID")));

            if (ImportantTask_ != null)
            {
                if (!AskQuestion || MessageBox.Show(string.Format("Are you sure you want to delete \"{0}\" rule?", ImportantTask_.FilterString), "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (RemoveNode)
                    {
                        this.RulesTree.DeleteNode(NodeToCancel);
                    }

                    // The rule is cancelled in the model and then all panes refresh; the row
                    // removal above only affects this tree.
                    Tasks.CancelTask(ImportantTask_);
                    Result = true;

                    AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
                }
            }
            return Result;
        }

        /// <summary>
        /// Only pushes the flag to the model and refreshes the panes. The callers set node.Checked
        /// themselves, either before the call or right after it.
        /// </summary>
        public void EnableRule(TreeListNode NodeToEnable, bool enabled)
        {
            Log.AddMessage(" #### MainControls.EnableRule");

            if (NodeToEnable == null)
            {
                return;
            }

            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            ImportantTask ImportantTask_ = Tasks.GetTaskFromID(Convert.ToInt32(NodeToEnable.GetValue("ID")));

            if (ImportantTask_ != null)
            {
                Tasks.EnableTask(ImportantTask_, enabled);
                AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
            }
        }

        /// <summary>
        /// Pushes the new filter to the model as given; the model refuses a duplicate.
        /// RulesTree_CellValueChanged rewrites the row's cells from the model after this call.
        /// </summary>
        public void EditRule(TreeListNode NodeToEdit, string NewFilterString)
        {
            Log.AddMessage(" #### MainControls.EditRule");

            if (NodeToEdit == null)
            {
                return;
            }

            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            ImportantTask ImportantTask_ = Tasks.GetTaskFromID(Convert.ToInt32(NodeToEdit.GetValue("ID")));

            if (ImportantTask_ != null)
            {
                Tasks.EditTask(ImportantTask_, NewFilterString);
                AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
            }
        }

        //Add controls

        public void AddNewRule()
        {
            if (cmbAddRule.EditValue == null)
                return;

            string FltStr = cmbAddRule.EditValue.ToString();
            if (!string.IsNullOrEmpty(FltStr) && AddNewRule(FltStr))
            {
                cmbAddRule.EditValue = null;
            }
        }

        /// <summary>
        /// The text is added to the autocomplete list and saved before the duplicate check, so a
        /// rejected duplicate is still remembered. AddNewTask returns false for a duplicate. On
        /// success, RefreshFindPane(false) and the pane refresh run, and true is returned. Empty
        /// text or a missing Tasks returns false.
        /// </summary>
        public bool AddNewRule(string FltStr)
        {
            Log.AddMessage(" #### MainControls.AddNewRule " + FltStr);

            if (!string.IsNullOrEmpty(FltStr))
            {
                AddinSettings.AutoCompleteCustomSource.Add(FltStr);
                AddinSettings.Save();

                ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
                if (Tasks != null)
                {
                    if (!Tasks.AddNewTask(FltStr))
                    {
                        MessageBox.Show("The same rule already exists in current rules", "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        Tasks.RefreshFindPane(false);
                        AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes one alert from the model by the row's EntryID; a row without one is ignored.
        /// RemoveNode false lets batch callers delete the rows after their loop.
        /// </summary>
        public void RemoveTaskItem(TreeListNode node, bool RemoveNode)
        {
            Log.AddMessage(" #### MainControls.RemoveTaskItem");

            if (node == null)
            {
                return;
            }

            ImportantTasks Tasks = AddinModule.CurrentInstance.Tasks;
            if (Tasks != null)
            {
                object entryID = node.GetValue("EntryID");
                if (entryID != null)
                {
                    Tasks.RemoveTaskItem(entryID.ToString());
                    if (RemoveNode)
                    {
                        this.AlertsTree.DeleteNode(node);
                    }

                    AddinModule.CurrentInstance.FullRefreshActiveWaitings(this.ParentPane);
                }
            }
        }

        // Buttons
        private bool isMouseOverCloseButton = false;
        /// <summary>
        /// Hover and pressed flags for the painted caption parts. Each property setter acts only on
        /// a real change and repaints only its own rectangle, so moving within one area causes no
        /// repaint.
        /// </summary>
        private bool isMouseOverMinMaxButton = false;
        private bool isMouseDownCloseButton = false;
        private bool isMouseDownMinMaxButton = false;
        private bool isMouseOverAlertsLink = false;
        private bool isMouseOverRulesLink = false;

        internal bool IsMouseOverCloseButton
        {
            get
            {
                return this.isMouseOverCloseButton;
            }
            set
            {
                if (this.isMouseOverCloseButton != value)
                {
                    this.isMouseOverCloseButton = value;
                    this.Invalidate(this.CloseButtonRectangle);
                }
            }
        }

        internal bool IsMouseOverMinMaxButton
        {
            get
            {
                return this.isMouseOverMinMaxButton;
            }
            set
            {
                if (this.isMouseOverMinMaxButton != value)
                {
                    this.isMouseOverMinMaxButton = value;
                    this.Invalidate(this.MinMaxButtonRectangle);
                }
            }
        }

        /// <summary>
        /// Pressed state is set in OnMouseDown. OnMouseUp clears it for both buttons wherever the
        /// release happens.
        /// </summary>
        internal bool IsMouseDownCloseButton
        {
            get
            {
                return this.isMouseDownCloseButton;
            }
            set
            {
                if (this.isMouseDownCloseButton != value)
                {
                    this.isMouseDownCloseButton = value;
                    this.Invalidate(this.CloseButtonRectangle);
                }
            }
        }

        internal bool IsMouseDownMinMaxButton
        {
            get
            {
                return this.isMouseDownMinMaxButton;
            }
            set
            {
                if (this.isMouseDownMinMaxButton != value)
                {
                    this.isMouseDownMinMaxButton = value;
                    this.Invalidate(this.MinMaxButtonRectangle);
                }
            }
        }

        internal bool IsMouseOverAlertsLink
        {
            get
            {
                return this.isMouseOverAlertsLink;
            }
            set
            {
                if (this.isMouseOverAlertsLink != value)
                {
                    this.isMouseOverAlertsLink = value;
                    this.Invalidate(this.AlertsLinkRectangle);
                }
            }
        }

        internal bool IsMouseOverRulesLink
        {
            get
            {
                return this.isMouseOverRulesLink;
            }
            set
            {
                if (this.isMouseOverRulesLink != value)
                {
                    this.isMouseOverRulesLink = value;
                    this.Invalidate(this.RulesLinkRectangle);
                }
            }
        }

        /// <summary>
        /// Each argument keeps the hint of the area now under the mouse; every other hint that is
        /// shown is hidden and its flag cleared so it can show again. ResetMouseEventArgs re-arms
        /// MouseHover, which Windows Forms otherwise raises only once per entry into the control.
        /// </summary>
        private void HideToolTips(bool notHideClose, bool notHideMinMax, bool notHideAlerts, bool notHideRules)
        {
            if (this.CloseTTShown && !notHideClose)
            {
                this.CloseTTShown = false;
                toolTipController.HideHint();
            }
            if (this.MinMaxTTShown && !notHideMinMax)
            {
                this.MinMaxTTShown = false;
                toolTipController.HideHint();

            }
            if (this.AlertsTTShown && !notHideAlerts)
            {
                this.AlertsTTShown = false;
                toolTipController.HideHint();
            }
            if (this.RulesTTShown && !notHideRules)
            {
                this.RulesTTShown = false;
                toolTipController.HideHint();
            }

            ResetMouseEventArgs();
        }

        /// <summary>
        /// Tests the areas in priority order: close, min/max, Alerts link, Rules link, then the
        /// inactive tab headers, and the first match wins. Each match clears every other hover
        /// flag, so at most one caption part is hot. Anywhere else, all hover flags clear and the
        /// cursor returns to default.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.CloseButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                HideToolTips(true, false, false, false);

                IsMouseOverMinMaxButton = false;
                IsMouseOverCloseButton = true;
                IsMouseOverRulesLink = false;
                IsMouseOverAlertsLink = false;

                this.Cursor = HandCursor;
            }
            else if (this.MinMaxButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                HideToolTips(false, true, false, false);

                IsMouseOverCloseButton = false;
                IsMouseOverMinMaxButton = true;
                IsMouseOverRulesLink = false;
                IsMouseOverAlertsLink = false;

                this.Cursor = HandCursor;
            }
            else if (this.AlertsLinkRectangle.Contains(new Point(e.X, e.Y)))
            {
                HideToolTips(false, false, true, false);

                IsMouseOverAlertsLink = true;
                IsMouseOverRulesLink = false;
                IsMouseOverCloseButton = false;
                IsMouseOverMinMaxButton = false;

                this.Cursor = HandCursor;
            }
            else if (this.RulesLinkRectangle.Contains(new Point(e.X, e.Y)))
            {
                HideToolTips(false, false, false, true);

                IsMouseOverRulesLink = true;
                IsMouseOverAlertsLink = false;
                IsMouseOverCloseButton = false;
                IsMouseOverMinMaxButton = false;

                this.Cursor = HandCursor;
            }
            else if (this.AlertsTabRectangle.Contains(new Point(e.X, e.Y)) && this.ActivePage != TabPages.Alerts)
            {
                HideToolTips(false, false, false, false);
                this.Cursor = HandCursor;
            }
            else if (this.RulesTabRectangle.Contains(new Point(e.X, e.Y)) && this.ActivePage != TabPages.Rules)
            {
                HideToolTips(false, false, false, false);
                this.Cursor = HandCursor;
            }
            else
            {
                HideToolTips(false, false, false, false);
                IsMouseOverCloseButton = false;
                IsMouseOverMinMaxButton = false;
                IsMouseOverRulesLink = false;
                IsMouseOverAlertsLink = false;
                this.Cursor = Cursors.Default;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Whether each hint is currently shown. They keep OnMouseHover from showing the same hint
        /// again while the mouse stays, and HideToolTips clears them when the mouse moves
        /// elsewhere.
        /// </summary>
        private bool CloseTTShown = false;
        private bool MinMaxTTShown = false;
        private bool AlertsTTShown = false;
        private bool RulesTTShown = false;

        /// <summary>
        /// Shows the hint for whichever caption part the hover flags mark, at the mouse position.
        /// The min/max text follows the current Minimized state.
        /// </summary>
        protected override void OnMouseHover(System.EventArgs e)
        {
            if (this.IsMouseOverCloseButton)
            {
                if (!this.CloseTTShown)
                {
                    toolTipController.ShowHint("Click to close the pane", "Close", DevExpress.Utils.ToolTipLocation.BottomCenter, Control.MousePosition);
                    this.CloseTTShown = true;
                }
            }
            else if (this.IsMouseOverMinMaxButton)
            {
                if (!this.MinMaxTTShown)
                {
                    string title = "Minimize";
                    string hint = "Click to minimize the pane";
                    if (Minimized)
                    {
                        title = "Maximize";
                        hint = "Click to maximize the pane";
                    }
                    toolTipController.ShowHint(hint, title, DevExpress.Utils.ToolTipLocation.BottomCenter, Control.MousePosition);
                    this.MinMaxTTShown = true;
                }
            }
            else if (this.IsMouseOverAlertsLink)
            {
                if (!this.AlertsTTShown)
                {
                    toolTipController.ShowHint("Click to see the alerts", "Alerts", DevExpress.Utils.ToolTipLocation.BottomCenter, Control.MousePosition);
                    this.AlertsTTShown = true;
                }
            }
            else if (this.IsMouseOverRulesLink)
            {
                if (!this.RulesTTShown)
                {
                    toolTipController.ShowHint("Click to see the rules", "Rules", DevExpress.Utils.ToolTipLocation.BottomCenter, Control.MousePosition);
                    this.RulesTTShown = true;
                }
            }
        }

        /// <summary>
        /// Clears everything hover-related, including the tree cell hover state through
        /// Tree_MouseLeave, so no button or delete icon stays hot after the mouse leaves.
        /// </summary>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            HideToolTips(false, false, false, false);
            Tree_MouseLeave(this, new System.EventArgs());
            this.Cursor = Cursors.Default;

            IsMouseOverCloseButton = false;
            IsMouseOverMinMaxButton = false;
            IsMouseOverRulesLink = false;
            IsMouseOverAlertsLink = false;

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Only the two buttons have a pressed look; presses elsewhere only pass on to the base
        /// handler.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.CloseButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                IsMouseDownCloseButton = true;
                IsMouseDownMinMaxButton = false;
            }
            else if (this.MinMaxButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                IsMouseDownCloseButton = false;
                IsMouseDownMinMaxButton = true;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            IsMouseDownCloseButton = false;
            IsMouseDownMinMaxButton = false;

            base.OnMouseUp(e);
        }

        /// <summary>
        /// The actions go through AddinModule so all panes act together. Close calls
        /// ShowActiveWaitings(false), and min/max calls MaximizePanes with the current Minimized
        /// state. The count links first do the same when minimized and then switch tab. A tab
        /// header switches only when it is not already active.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (this.CloseButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                AddinModule.CurrentInstance.ShowActiveWaitings(false);
            }
            else if (this.MinMaxButtonRectangle.Contains(new Point(e.X, e.Y)))
            {
                AddinModule.CurrentInstance.MaximizePanes(Minimized);
            }
            else if (this.AlertsLinkRectangle.Contains(new Point(e.X, e.Y)))
            {
                if (Minimized)
                {
                    AddinModule.CurrentInstance.MaximizePanes(Minimized);
                }
                AddinModule.CurrentInstance.ActivateAlertsTab();
            }
            else if (this.RulesLinkRectangle.Contains(new Point(e.X, e.Y)))
            {
                if (Minimized)
                {
                    AddinModule.CurrentInstance.MaximizePanes(Minimized);
                }
                AddinModule.CurrentInstance.ActivateRulesTab();
            }
            else if (this.AlertsTabRectangle.Contains(new Point(e.X, e.Y)) && this.ActivePage != TabPages.Alerts)
            {
                AddinModule.CurrentInstance.ActivateAlertsTab();
            }
            else if (this.RulesTabRectangle.Contains(new Point(e.X, e.Y)) && this.ActivePage != TabPages.Rules)
            {
                AddinModule.CurrentInstance.ActivateRulesTab();
            }

            base.OnMouseClick(e);
        }

        /// <summary>
        /// A double click on the caption outside the buttons and links toggles like the min/max
        /// button.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (this.CaptionRectangle.Contains(new Point(e.X, e.Y)) && !this.CloseButtonRectangle.Contains(new Point(e.X, e.Y)) && !this.MinMaxButtonRectangle.Contains(new Point(e.X, e.Y)) && !this.AlertsLinkRectangle.Contains(new Point(e.X, e.Y)) && !this.RulesLinkRectangle.Contains(new Point(e.X, e.Y)))
            {
                AddinModule.CurrentInstance.MaximizePanes(Minimized);
            }
            base.OnMouseDoubleClick(e);
        }

        private void AddPanel_SizeChanged(object sender, System.EventArgs e)
        {
            SetAddPanelChildsLocations();
        }

        /// <summary>
        /// Chains the add-panel children left to right with 5-pixel gaps: label after icon, combo
        /// after label, button after combo. Each position is assigned only when it differs, which
        /// avoids extra layout passes. For example, the icon at 15 and 16 wide puts the label at
        /// 36.
        /// </summary>
        internal void SetAddPanelChildsLocations()
        {
            int tmpLeft;
            tmpLeft = this.picAddRule.Right + 5;
            if (this.lAddRule.Left != tmpLeft)
            {
                this.lAddRule.Left = tmpLeft;
            }
            tmpLeft = this.lAddRule.Right + 5;
            if (this.cmbAddRule.Left != tmpLeft)
            {
                this.cmbAddRule.Left = tmpLeft;
            }
            tmpLeft = this.cmbAddRule.Right + 5;
            if (this.btnAddRule.Left != tmpLeft)
            {
                this.btnAddRule.Left = tmpLeft;
            }
        }

        /// <summary>
        /// Enter without modifiers adds the typed rule, the same as the Add rule button.
        /// </summary>
        private void Edit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && e.Modifiers == 0)
            {
                AddNewRule();
            }
        }

        private void btnAddRule_Click(object sender, System.EventArgs e)
        {
            this.AddNewRule();
        }

        /// <summary>
        /// Hosts PopupSettings in a drop-down sized exactly to it, with auto-size, margins and
        /// padding turned off. It opens under IxneNexButtonsDock, aligned to its left edge, and
        /// moves left when it would pass the right edge minus the scaled 11 margin. For example,
        /// dock X 530, popup 300 wide, control 641: 530 + 300 &gt; 630, so X becomes 641 − 300 − 11
        /// = 330. Once closed, the drop-down is disposed with the settings control it hosts.
        /// </summary>
        private void ShowPopupSettings()
        {
            PopupSettings settingsControl = new PopupSettings();
            settingsControl.Fill();

            ToolStripDropDown host = new ToolStripDropDown();
            host.AutoSize = false;
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            ToolStripControlHost item = new ToolStripControlHost(settingsControl);
            item.Margin = Padding.Empty;
            item.Padding = Padding.Empty;
            item.AutoSize = false;

            item.Size = settingsControl.Size;
            host.Size = settingsControl.Size;
            host.Items.Add(item);

            int xPoint, offset;
            xPoint = this.IxneNexButtonsDock.Location.X;
            offset = GetSizeFromDpiInt(11);
            if (xPoint + host.Size.Width > this.Width - offset)
            {
                xPoint = this.Width - host.Size.Width - offset;
            }
            Point locationPoint = this.PointToScreen(new Point(xPoint, this.IxneNexButtonsDock.Location.Y + this.IxneNexButtonsDock.Height));
            host.Closed += delegate { BeginInvoke(new MethodInvoker(host.Dispose)); };
            host.Show(locationPoint);
        }

        private void btnSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowPopupSettings();
        }

        private void btnAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            Utils.ShowAboutForm(BarItemVisibility.Always);

        }

        private void btnHelp_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the compiled help file from the add-in directory at a fixed start topic.
            string help = IO.Path.Combine(Common.OL.adxUtils.GetAppDirectory(), IO.Path.GetFileName("help.chm"));
            Common.OL.adxHtmlHelp.ShowHelp(help, @"/first-start.html");
        }

        private void btnSupport_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Hands the string built by GenerateSupportMail to Process.Start, so the shell opens
            // it with whatever handler it is associated with.
            System.Diagnostics.Process.Start(Utils.GenerateSupportMail());
        }

        /// <summary>
        /// Makes unread message rows bold, creating a new Font for every styled cell.
        /// </summary>
        private void AlertsTree_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (IsMailNode(e.Node) && IsUnreadNode(e.Node))
            {
                e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
            }
        }

        /// <summary>
        /// Shared by both trees. It paints a white header with the accent text colour and sets
        /// Handled to stop default painting. In the rules tree, the CheckBox header's background is
        /// widened by 30 and its caption replaced with Rules, while the Text header's background
        /// starts 30 in. Together they read as one label spanning both columns.
        /// </summary>
        private void CustomDrawColumnHeader(object sender, DevExpress.XtraTreeList.CustomDrawColumnHeaderEventArgs e)
        {
            if (e.Column == null)
            {
                return;
            }

            e.Appearance.BackColor = Color.White;
            e.Appearance.ForeColor = Color.FromArgb(101, 145, 191);

            if (e.Column.FieldName == "Text")
            {
                Rectangle rect = new Rectangle(e.Bounds.X + GetSizeFromDpiInt(e.Graphics, 30), e.Bounds.Y, e.Bounds.Width - GetSizeFromDpiInt(e.Graphics, 30), e.Bounds.Height);
                e.Appearance.DrawBackground(e.Cache, rect);
            }
            else
            {
                e.Appearance.DrawBackground(e.Cache, e.Bounds);
            }
            if (e.Column.FieldName == "CheckBox")
            {
                e.Appearance.DrawBackground(e.Cache, new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width + GetSizeFromDpiInt(e.Graphics, 30), e.Bounds.Height));
                Rectangle rectNewTextBounds = new Rectangle(e.CaptionRect.X, e.CaptionRect.Y, e.CaptionRect.Width + GetSizeFromDpiInt(e.Graphics, 30), e.CaptionRect.Height);
                e.Appearance.DrawString(e.Cache, "Rules", rectNewTextBounds);
            }
            else
            {
                e.Appearance.DrawString(e.Cache, e.Caption, e.CaptionRect);
            }

            // The header's inner elements are drawn at an offset from the header's origin, so they
            // line up with the custom background drawn above.
            DevExpress.Utils.Drawing.HeaderObjectInfoArgs args = e.ObjectArgs as DevExpress.Utils.Drawing.HeaderObjectInfoArgs;
            Point pt = new Point(e.Bounds.X - args.TopLeft.X, e.Bounds.Y - args.TopLeft.Y);
            args.InnerElements.DrawObjects(args, args.Cache, pt);
            e.Handled = true;
        }

        /// <summary>
        /// Copies the add-in's default skin name onto the painter's look-and-feel before computing
        /// bounds and drawing, so the check box is drawn in that skin.
        /// </summary>
        private void DrawCheckBox(DevExpress.Utils.Drawing.SkinCheckObjectPainter painter, DevExpress.Utils.Drawing.CheckObjectInfoArgs args)
        {
            ((DevExpress.LookAndFeel.UserLookAndFeel)painter.Provider).SkinName = AddinModule.CurrentInstance.defaultLookAndFeel.LookAndFeel.SkinName;
            painter.CalcObjectBounds(args);
            painter.DrawObject(args);
        }

        /// <summary>
        /// Shared by both trees; it paints each cell completely and sets Handled. The row
        /// background is a three-part skin strip: a left cap in the first visible column, a right
        /// cap in the last, and a stretched centre elsewhere. The strip has variants for selected
        /// rows and, in the alerts tree, for unread rows. The cell is drawn 2 pixels short, leaving
        /// a white gap between rows.
        /// </summary>
        private void CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            if (e.Node != null)
            {
                SolidBrush brush = new SolidBrush(Color.White);
                e.Graphics.FillRectangle(brush, e.Bounds);
                brush.Dispose();
                brush = null;

                Rectangle cellRectangle = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height - 2);

                Skins skin = Skins.Black;
                if (Edition == Editions.Halloween)
                {
                    skin = Skins.Halloween;
                }
                else if (Edition == Editions.NewYear)
                {
                    skin = Skins.NewYear;
                }

                Rectangle skinBmp = new Rectangle(0, 0, 0, 0);
                Rectangle rightRectangle = new Rectangle(0, 0, 0, 0);
                Rectangle leftRectangle = new Rectangle(0, 0, 0, 0);
                // The last-column test comes first, so in a single-column view that column gets
                // only the right cap.
                if (e.Column.VisibleIndex == e.Node.TreeList.VisibleColumns.Count - 1)
                {
                    skinBmp = ResourcesManager.GetSkinPart(SkinParts.NodeRight);
                    if (e.Node.Selected)
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.FocusedNodeRight);
                    }
                    else if ((e.Node.TreeList == this.AlertsTree) && IsUnreadNode(e.Node))
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.UnreadNodeRight);
                    }
                    rightRectangle = new Rectangle(cellRectangle.Right - GetSizeFromDpiInt(e.Graphics, skinBmp.Width), cellRectangle.Y, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), cellRectangle.Height);
                    e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), rightRectangle, skinBmp, GraphicsUnit.Pixel);
                }
                else if (e.Column.VisibleIndex == 0)
                {
                    skinBmp = ResourcesManager.GetSkinPart(SkinParts.NodeLeft);
                    if (e.Node.Selected)
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.FocusedNodeLeft);
                    }
                    else if ((e.Node.TreeList == this.AlertsTree) && IsUnreadNode(e.Node))
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.UnreadNodeLeft);
                    }
                    leftRectangle = new Rectangle(cellRectangle.X, cellRectangle.Y, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), cellRectangle.Height);
                    e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), leftRectangle, skinBmp, GraphicsUnit.Pixel);
                }
                skinBmp = ResourcesManager.GetSkinPart(SkinParts.NodeCenter);
                if (e.Node.Selected)
                {
                    skinBmp = ResourcesManager.GetSkinPart(SkinParts.FocusedNodeCenter);
                }
                else if ((e.Node.TreeList == this.AlertsTree) && IsUnreadNode(e.Node))
                {
                    skinBmp = ResourcesManager.GetSkinPart(SkinParts.UnreadNodeCenter);
                }
                // The centre fills whatever the caps leave. In middle columns both caps are empty,
                // so the centre spans the whole cell.
                Rectangle centerRectangle = new Rectangle(cellRectangle.X + leftRectangle.Width, cellRectangle.Y, cellRectangle.Width - leftRectangle.Width - rightRectangle.Width, cellRectangle.Height);
                e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), centerRectangle, skinBmp, GraphicsUnit.Pixel);

                Rectangle textRectangle = cellRectangle;
                // The default text inset is 4 unscaled for alerts and 4 scaled for rules. The
                // first column overrides it to make room for the icon or check box.
                int textLeftOffset = 4;
                if (e.Node.TreeList == this.RulesTree)
                {
                    textLeftOffset = GetSizeFromDpiInt(e.Graphics, 4);
                }
                if (e.Column.VisibleIndex == 0)
                {
                    textLeftOffset = GetSizeFromDpiInt(e.Graphics, 10);
                    if (e.Node.TreeList == this.AlertsTree)
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.ReadNodeIco);
                        if (IsUnreadNode(e.Node))
                        {
                            skinBmp = ResourcesManager.GetSkinPart(SkinParts.UnreadNodeIco);
                        }
                        Rectangle leftIconRectangle = new Rectangle(cellRectangle.X + GetSizeFromDpiInt(e.Graphics, 8), cellRectangle.Y + (cellRectangle.Height - GetSizeFromDpiInt(e.Graphics, skinBmp.Height)) / 2, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), GetSizeFromDpiInt(e.Graphics, skinBmp.Height));
                        e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), leftIconRectangle, skinBmp, GraphicsUnit.Pixel);
                        // Text starts after the 8 margin, the 6 gap and a 16-wide icon slot. That
                        // is 30 at 96 DPI and 45 at 144 DPI.
                        textLeftOffset = GetSizeFromDpiInt(e.Graphics, 8) + GetSizeFromDpiInt(e.Graphics, 6) + GetSizeFromDpiInt(e.Graphics, 16);
                    }
                    else if (e.Node.TreeList == this.RulesTree)
                    {
                        int size = 12;
                        // The check box is drawn 8 in from the cell's left and vertically centred
                        // in the row strip.
                        Rectangle checkRectangle = new Rectangle(cellRectangle.X + GetSizeFromDpiInt(e.Graphics, 8), cellRectangle.Y + (cellRectangle.Height - size) / 2, size, size);

                        DevExpress.Utils.Drawing.SkinCheckObjectPainter painter = new DevExpress.Utils.Drawing.SkinCheckObjectPainter(DevExpress.LookAndFeel.UserLookAndFeel.Default);
                        DevExpress.Utils.Drawing.CheckObjectInfoArgs args = new DevExpress.Utils.Drawing.CheckObjectInfoArgs(DevExpress.Utils.AppearanceObject.ControlAppearance);
                        args.Graphics = e.Graphics;
                        args.Bounds = checkRectangle;
                        args.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Default;
                        args.CheckState = e.Node.CheckState;
                        // Drawn in the hot state while Tree_MouseMove reports the mouse over this
                        // row's check box.
                        if (MouseOverNodeCheck == e.Node)
                        {
                            args.State = DevExpress.Utils.Drawing.ObjectState.Hot;
                        }
                        else
                        {
                            args.State = DevExpress.Utils.Drawing.ObjectState.Normal;
                        }
                        DrawCheckBox(painter, args);

                        textLeftOffset = GetSizeFromDpiInt(e.Graphics, 8) + GetSizeFromDpiInt(e.Graphics, 6) + size;
                    }
                }

                textRectangle = new Rectangle(cellRectangle.X + textLeftOffset, cellRectangle.Y, cellRectangle.Width - textLeftOffset, cellRectangle.Height);

                StringFormat sf = e.Appearance.GetStringFormat();
                sf.Trimming = StringTrimming.EllipsisCharacter;
                // Draws the rule sentence in three runs: the prefix, the filter in bold, then the
                // suffix, advancing X by each measured width. The split index is where {0} sits in
                // the template, which is 39. For example, with the filter invoice, characters 0–38
                // end with the opening quote, 39–45 are bold, and the rest is the closing quote
                // and " arrives".
                if (e.Column.FieldName == "Text")
                {
                    string filter = e.Node.GetValue("RuleFilter").ToString();
                    // An empty filter returns at once, so neither the sentence nor the delete icon
                    // is drawn and Handled stays unset.
                    if (string.IsNullOrEmpty(filter))
                    {
                        return;
                    }
                    Rectangle textRect = textRectangle;

                    Font f = new Font(e.Appearance.Font, FontStyle.Bold);
                    int start = "Alert me when an e-mail with the text \"{0}\" arrives".IndexOf("{0}");
                    filter = e.CellText.Substring(start, filter.Length);
                    string prefix = e.CellText.Substring(0, start);
                    string suffix = e.CellText.Substring(start + filter.Length);

                    e.Appearance.DrawString(e.Cache, prefix, textRect, sf);
                    int width = e.Cache.CalcTextSize(prefix, e.Appearance.GetFont(), e.Appearance.GetStringFormat(), e.Bounds.Width).ToSize().Width;
                    textRect = new Rectangle(textRect.X + width, textRect.Y, textRect.Width - width, textRect.Height);
                    e.Appearance.DrawString(e.Cache, filter, textRect, f, e.Appearance.GetForeBrush(e.Cache), sf);
                    width = e.Cache.CalcTextSize(filter, f, e.Appearance.GetStringFormat(), e.Bounds.Width).ToSize().Width;
                    f.Dispose();
                    textRect = new Rectangle(textRect.X + width, textRect.Y, textRect.Width - width, textRect.Height);
                    e.Appearance.DrawString(e.Cache, suffix, textRect, sf);
                }
                else
                {
                    e.Appearance.DrawString(e.Cache, e.CellText, textRectangle, sf);
                }


                // The delete icon is right-aligned 10 in from the cell edge and vertically
                // centred. The hover variant is used for the row held in MouseOverNodeCellDelete.
                if ((e.Column.FieldName == "Delete") || (e.Column.FieldName == "DeleteRule"))
                {
                    skinBmp = ResourcesManager.GetSkinPart(SkinParts.DeleteRowIco);
                    if (e.Node == MouseOverNodeCellDelete)
                    {
                        skinBmp = ResourcesManager.GetSkinPart(SkinParts.DeleteRowIcoOver);
                    }
                    Rectangle deleteRectangle = new Rectangle(cellRectangle.Right - GetSizeFromDpiInt(e.Graphics, skinBmp.Width) - GetSizeFromDpiInt(e.Graphics, 10), cellRectangle.Y + (cellRectangle.Height - GetSizeFromDpiInt(e.Graphics, skinBmp.Height)) / 2, GetSizeFromDpiInt(e.Graphics, skinBmp.Width), GetSizeFromDpiInt(e.Graphics, skinBmp.Height));
                    e.Graphics.DrawImage(ResourcesManager.GetSkinBmp(skin), deleteRectangle, skinBmp, GraphicsUnit.Pixel);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Repaints only the delete cell of the row, in whichever tree the row belongs to, so hover
        /// changes do not redraw the whole tree.
        /// </summary>
        private void InvalidateDeleteTreeCell(TreeListNode NodeToInvalidate)
        {
            if (NodeToInvalidate == null)
            {
                return;
            }
            if (NodeToInvalidate.TreeList == this.AlertsTree)
            {
                NodeToInvalidate.TreeList.InvalidateCell(NodeToInvalidate, AlertsTree.Columns["Delete"]);
            }
            else if (NodeToInvalidate.TreeList == this.RulesTree)
            {
                NodeToInvalidate.TreeList.InvalidateCell(NodeToInvalidate, RulesTree.Columns["DeleteRule"]);
            }
        }

        /// <summary>
        /// Only the rules tree has a check cell, which is its first visible column.
        /// </summary>
        private void InvalidateCheckTreeCell(TreeListNode NodeToInvalidate)
        {
            if (NodeToInvalidate == null)
            {
                return;
            }
            if (NodeToInvalidate.TreeList == this.RulesTree)
            {
                NodeToInvalidate.TreeList.InvalidateCell(NodeToInvalidate, RulesTree.VisibleColumns[0]);
            }
        }

        private TreeListNode mouseOverNodeCellDelete = null;
        /// <summary>
        /// Row whose delete icon is under the mouse. A change repaints the delete cells of both the
        /// old and the new row, so the hover icon moves cleanly.
        /// </summary>
        public TreeListNode MouseOverNodeCellDelete
        {
            get
            {
                return this.mouseOverNodeCellDelete;
            }
            set
            {
                if (mouseOverNodeCellDelete != value)
                {
                    TreeListNode oldValue = this.mouseOverNodeCellDelete;
                    this.mouseOverNodeCellDelete = value;

                    InvalidateDeleteTreeCell(oldValue);
                    InvalidateDeleteTreeCell(mouseOverNodeCellDelete);
                }
            }
        }

        private TreeListNode mouseOverNodeCheck = null;
        /// <summary>
        /// Row whose check box is under the mouse. Like MouseOverNodeCellDelete, a change repaints
        /// both the old cell and the new one.
        /// </summary>
        public TreeListNode MouseOverNodeCheck
        {
            get
            {
                return this.mouseOverNodeCheck;
            }
            set
            {
                if (mouseOverNodeCheck != value)
                {
                    TreeListNode oldValue = this.mouseOverNodeCheck;
                    this.mouseOverNodeCheck = value;

                    InvalidateCheckTreeCell(oldValue);
                    InvalidateCheckTreeCell(mouseOverNodeCheck);
                }
            }
        }

        /// <summary>
        /// Records that Tree_MouseMove set the hand cursor, so the cursor is reset only after this
        /// handler changed it, not on every move.
        /// </summary>
        private bool CursorWasChanged = false;

        /// <summary>
        /// Shared by both trees. The delete hit box is 16x16 at 96 DPI, 8 from the cell's right
        /// edge. The check hit box is 12x12, 8 from the left. Both are vertically centred, so a
        /// 28-high row at Y 56 checks Y 64 to 76. Moving into a delete box takes over the hover
        /// from the check box.
        /// </summary>
        private void Tree_MouseMove(object sender, MouseEventArgs e)
        {
            TreeList tree = sender as TreeList;
            TreeListHitInfo hitInfo = tree.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node != null)
            {
                if ((hitInfo.Column.FieldName == "Delete") || (hitInfo.Column.FieldName == "DeleteRule"))
                {
                    int size = GetSizeFromDpiInt(16);
                    Rectangle deleteRectangle = new Rectangle(hitInfo.Bounds.Right - GetSizeFromDpiInt(8) - size, hitInfo.Bounds.Y + (hitInfo.Bounds.Height - size) / 2, size, size);
                    if (deleteRectangle.Contains(hitInfo.MousePoint))
                    {
                        MouseOverNodeCellDelete = hitInfo.Node;
                        MouseOverNodeCheck = null;
                        this.Cursor = HandCursor;
                        CursorWasChanged = true;
                    }
                    else
                    {
                        MouseOverNodeCellDelete = null;
                        if (CursorWasChanged)
                        {
                            this.Cursor = Cursors.Default;
                            CursorWasChanged = false;
                        }
                    }
                }
                else if (hitInfo.Column.FieldName == "CheckBox")
                {
                    MouseOverNodeCellDelete = null;
                    int size = GetSizeFromDpiInt(12);
                    Rectangle checkRectangle = new Rectangle(hitInfo.Bounds.X + GetSizeFromDpiInt(8), hitInfo.Bounds.Y + (hitInfo.Bounds.Height - size) / 2, size, size);
                    if (checkRectangle.Contains(hitInfo.MousePoint))
                    {
                        MouseOverNodeCheck = hitInfo.Node;
                    }
                    else
                    {
                        MouseOverNodeCheck = null;
                    }
                }
                else
                {
                    MouseOverNodeCellDelete = null;
                    MouseOverNodeCheck = null;
                    if (CursorWasChanged)
                    {
                        this.Cursor = Cursors.Default;
                        CursorWasChanged = false;
                    }
                }
            }
            else
            {
                MouseOverNodeCellDelete = null;
                MouseOverNodeCheck = null;
                if (CursorWasChanged)
                {
                    this.Cursor = Cursors.Default;
                    CursorWasChanged = false;
                }
            }
        }

        private void Tree_MouseLeave(object sender, System.EventArgs e)
        {
            this.MouseOverNodeCellDelete = null;
            this.MouseOverNodeCheck = null;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// A click on the alerts tree first calls Tasks.HidePopupWindow. Any click in a delete cell
        /// removes the row: alerts without confirmation, rules with one. The check box toggles only
        /// for clicks inside its hit box, and the new Checked value is then sent to EnableRule.
        /// </summary>
        private void Tree_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender == null || !(sender is TreeList))
            {
                return;
            }
            (sender as TreeList).Focus();

            if (sender == this.AlertsTree)
            {
                AddinModule.CurrentInstance.Tasks.HidePopupWindow();
            }
            TreeList tree = sender as TreeList;
            TreeListHitInfo hitInfo = tree.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node != null)
            {
                if (hitInfo.Column.FieldName == "Delete")
                {
                    RemoveTaskItem(hitInfo.Node, true);
                }
                else if (hitInfo.Column.FieldName == "DeleteRule")
                {
                    RemoveRule(hitInfo.Node, true);
                }
                else if (hitInfo.Column.FieldName == "CheckBox")
                {
                    int size = GetSizeFromDpiInt(12);
                    Rectangle checkRectangle = new Rectangle(hitInfo.Bounds.X + GetSizeFromDpiInt(8), hitInfo.Bounds.Y + (hitInfo.Bounds.Height - size) / 2, size, size);
                    if (checkRectangle.Contains(hitInfo.MousePoint))
                    {
                        hitInfo.Node.Checked = !hitInfo.Node.Checked;
                        EnableRule(hitInfo.Node, hitInfo.Node.Checked);
                    }
                }
            }
        }

        /// <summary>
        /// A double click opens the message unless it lands on the delete column, whose single
        /// click already removed the row.
        /// </summary>
        private void AlertsTree_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            TreeListHitInfo hitInfo = AlertsTree.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
            if (hitInfo.Node != null)
            {
                if (hitInfo.Column.FieldName != "Delete")
                {
                    OpenMailItem(hitInfo.Node);
                }
            }
        }

        /// <summary>
        /// Delete removes every selected message from the model first and deletes the rows
        /// afterwards. The two passes keep the Selection being walked from shrinking mid-loop.
        /// Enter opens each selected message.
        /// </summary>
        private void AlertsTree_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Delete) && (e.Modifiers == 0))
            {
                if (AlertsTree.Selection.Count > 0)
                {
                    List<TreeListNode> nodesToDelete = new List<TreeListNode>();
                    for (int i = 0; i < AlertsTree.Selection.Count; i++)
                    {
                        TreeListNode node = AlertsTree.Selection[i];
                        if (IsMailNode(node))
                        {
                            RemoveTaskItem(node, false);
                            nodesToDelete.Add(node);
                        }
                    }
                    foreach (TreeListNode node in nodesToDelete)
                    {
                        AlertsTree.DeleteNode(node);
                    }
                }
            }
            else if ((e.KeyCode == Keys.Return) && (e.Modifiers == 0) && (AlertsTree.Selection.Count > 0))
            {
                for (int i = 0; i < AlertsTree.Selection.Count; i++)
                {
                    TreeListNode node = AlertsTree.Selection[i];
                    OpenMailItem(node);
                }
            }
        }

        /// <summary>
        /// With several rows selected, one shared confirmation replaces the per-rule prompts, and
        /// No cancels everything. With a single row, RemoveRule asks its own question. Rows are
        /// deleted only for rules that were actually removed.
        /// </summary>
        private void RulesTree_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Delete) && (e.Modifiers == 0))
            {
                if (RulesTree.Selection.Count > 0)
                {
                    bool askQeustion = true;
                    if (RulesTree.Selection.Count > 1)
                    {
                        if (MessageBox.Show("Are you sure you want to delete the selected rules?", "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            askQeustion = false;
                        }
                        else
                        {
                            return;
                        }
                    }
                    List<TreeListNode> nodesToDelete = new List<TreeListNode>();
                    for (int i = 0; i < RulesTree.Selection.Count; i++)
                    {
                        TreeListNode node = RulesTree.Selection[i];

                        if (RemoveRule(node, false, askQeustion))
                        {
                            nodesToDelete.Add(node);
                        }
                    }
                    foreach (TreeListNode node in nodesToDelete)
                    {
                        RulesTree.DeleteNode(node);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the tree's own check changes to the model so the Enabled flag follows the check
        /// box.
        /// </summary>
        private void RulesTree_AfterCheckNode(object sender, NodeEventArgs e)
        {
            EnableRule(e.Node, e.Node.Checked);
        }

        /// <summary>
        /// After construction, any column change saves the visible positions of all five data
        /// columns and writes the settings at once.
        /// </summary>
        private void AlertsTree_ColumnChanged(object sender, ColumnChangedEventArgs e)
        {
            if (this.InitializeComplete)
            {
                AddinSettings.FromColumnPosition = AlertsTree.Columns["From"].VisibleIndex;
                AddinSettings.SubjectColumnPosition = AlertsTree.Columns["Subject"].VisibleIndex;
                AddinSettings.ReceivedColumnPosition = AlertsTree.Columns["ReceivedTime"].VisibleIndex;
                AddinSettings.FolderColumnPosition = AlertsTree.Columns["Folder"].VisibleIndex;
                AddinSettings.RuleColumnPosition = AlertsTree.Columns["Rule"].VisibleIndex;
                AddinSettings.Save();
            }
        }

        private void AlertsTree_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if ((e.Button == System.Windows.Forms.MouseButtons.Right) && (ModifierKeys == 0))
                {
                    // The click point is kept in screen coordinates, because the menu opens at it
                    // and ChangeAlertsContextMenuButtonsState converts it back to find the row.
                    LatestMouseClickPosition = AlertsTree.PointToScreen(new Point(e.X, e.Y));

                    this.ChangeAlertsContextMenuButtonsState();
                    AlertsContextMenu.ShowPopup(LatestMouseClickPosition);
                }
            }
        }

        /// <summary>
        /// Focuses the clicked row and decides whether menu commands act on the whole selection or
        /// only that row. The whole selection is used when the clicked row belongs to it. Mark As
        /// Read shows when any target is unread, and Mark As Unread when any is read; the loop
        /// stops once both are known. On empty space the row is null and Open, Delete and both Mark
        /// items hide.
        /// </summary>
        private void ChangeAlertsContextMenuButtonsState()
        {
            TreeListHitInfo hitInfo = AlertsTree.CalcHitInfo(AlertsTree.PointToClient(LatestMouseClickPosition));
            this.LatestContextMenuNode = hitInfo.Node;

            this.AlertsTree.FocusedNode = this.LatestContextMenuNode;
            doSelection = false;
            bool showBtnMarkAsRead = false;
            bool showBtnMarkAsUnread = false;
            if (this.AlertsTree.Selection.Contains(this.LatestContextMenuNode))
            {
                doSelection = true;
                for (int i = 0; i < this.AlertsTree.Selection.Count; i++)
                {
                    if (IsUnreadNode(this.AlertsTree.Selection[i]))
                    {
                        showBtnMarkAsRead = true;
                    }
                    else
                    {
                        showBtnMarkAsUnread = true;
                    }
                    if (showBtnMarkAsRead)
                    {
                        if (showBtnMarkAsUnread)
                        {
                            break;
                        }
                    }
                }
            }
            else if (IsUnreadNode(this.LatestContextMenuNode))
            {
                showBtnMarkAsRead = true;
            }
            else
            {
                showBtnMarkAsUnread = true;
            }

            // Switch to containing folder is never hidden here; its handler checks for a null row
            // instead.
            this.btnAMenuDelete.Visibility = BarItemVisibility.Never;
            this.btnAMenuMarkAsRead.Visibility = BarItemVisibility.Never;
            this.btnAMenuOpen.Visibility = BarItemVisibility.Never;
            this.btnAMenuMarkAsUnread.Visibility = BarItemVisibility.Never;

            if (this.LatestContextMenuNode != null)
            {
                this.btnAMenuDelete.Visibility = BarItemVisibility.Always;
                this.btnAMenuOpen.Visibility = BarItemVisibility.Always;

                if (showBtnMarkAsRead)
                {
                    this.btnAMenuMarkAsRead.Visibility = BarItemVisibility.Always;
                }
                if (showBtnMarkAsUnread)
                {
                    this.btnAMenuMarkAsUnread.Visibility = BarItemVisibility.Always;
                }
            }
        }

        /// <summary>
        /// Uses the targets fixed when the menu opened: every selected message row when doSelection
        /// is set, otherwise the single clicked row.
        /// </summary>
        private void btnAMenuMarkAsRead_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    for (int i = 0; i < this.AlertsTree.Selection.Count; i++)
                    {
                        if (IsMailNode(this.AlertsTree.Selection[i]))
                        {
                            MarkItemAsRead(this.AlertsTree.Selection[i]);
                        }
                    }
                }
                else
                {
                    MarkItemAsRead(this.LatestContextMenuNode);
                }
            }
        }

        /// <summary>
        /// Same targeting as Mark As Read, passing true to mark messages unread.
        /// </summary>
        private void btnAMenuMarkAsUnread_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    for (int i = 0; i < this.AlertsTree.Selection.Count; i++)
                    {
                        if (IsMailNode(this.AlertsTree.Selection[i]))
                        {
                            MarkItemAsRead(this.AlertsTree.Selection[i], true);
                        }
                    }
                }
                else
                {
                    MarkItemAsRead(this.LatestContextMenuNode, true);
                }
            }
        }

        /// <summary>
        /// Opens every selected message, or only the clicked one, each in its own window.
        /// </summary>
        private void btnAMenuOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    for (int i = 0; i < this.AlertsTree.Selection.Count; i++)
                    {
                        if (IsMailNode(this.AlertsTree.Selection[i]))
                        {
                            OpenMailItem(this.AlertsTree.Selection[i]);
                        }
                    }
                }
                else
                {
                    OpenMailItem(this.LatestContextMenuNode);
                }
            }
        }

        /// <summary>
        /// For a selection, removes the messages from the model first and deletes the rows
        /// afterwards, so the Selection is not changed mid-loop.
        /// </summary>
        private void btnAMenuDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    List<TreeListNode> nodesToDelete = new List<TreeListNode>();
                    for (int i = 0; i < this.AlertsTree.Selection.Count; i++)
                    {
                        TreeListNode node = AlertsTree.Selection[i];
                        if (IsMailNode(node))
                        {
                            RemoveTaskItem(node, false);
                            nodesToDelete.Add(node);
                        }
                    }
                    foreach (TreeListNode node in nodesToDelete)
                    {
                        AlertsTree.DeleteNode(node);
                    }
                }
                else
                {
                    RemoveTaskItem(this.LatestContextMenuNode, true);
                }
            }
        }

        private void btnAMenuSelectItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                SelectInExplorer(this.LatestContextMenuNode);
            }
        }

        /// <summary>
        /// State shared between a menu's opening and its item handlers: the right-click point on
        /// screen, the row under it (null for empty space), and whether handlers act on the whole
        /// selection. Both trees' menus write these fields, so they always describe the most
        /// recently opened menu.
        /// </summary>
        Point LatestMouseClickPosition;
        TreeListNode LatestContextMenuNode;
        bool doSelection;

        private void RulesTree_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if ((e.Button == System.Windows.Forms.MouseButtons.Right) && (ModifierKeys == 0))
                {
                    LatestMouseClickPosition = RulesTree.PointToScreen(new Point(e.X, e.Y));

                    this.ChangeRulesContextMenuButtonsState();
                    RulesContextMenu.ShowPopup(LatestMouseClickPosition);
                }
            }
        }

        /// <summary>
        /// Same targeting rule as the alerts menu. Delete and Edit show whenever a row was hit.
        /// Disable shows when any target is checked and Enable when any is unchecked, so a mixed
        /// selection shows both.
        /// </summary>
        private void ChangeRulesContextMenuButtonsState()
        {
            TreeListHitInfo hitInfo = RulesTree.CalcHitInfo(RulesTree.PointToClient(LatestMouseClickPosition));
            this.LatestContextMenuNode = hitInfo.Node;

            this.RulesTree.FocusedNode = this.LatestContextMenuNode;
            doSelection = false;
            if (this.RulesTree.Selection.Contains(this.LatestContextMenuNode))
            {
                doSelection = true;
            }

            this.btnRMenuCancel.Visibility = BarItemVisibility.Never;
            this.btnRMenuEnable.Visibility = BarItemVisibility.Never;
            this.btnRMenuDisable.Visibility = BarItemVisibility.Never;
            this.btnRMenuEdit.Visibility = BarItemVisibility.Never;

            if (this.LatestContextMenuNode != null)
            {
                this.btnRMenuCancel.Visibility = BarItemVisibility.Always;
                this.btnRMenuEdit.Visibility = BarItemVisibility.Always;

                DevExpress.XtraBars.BarItemVisibility visibilityDisable = BarItemVisibility.Never;
                DevExpress.XtraBars.BarItemVisibility visibilityEnable = BarItemVisibility.Never;
                if (doSelection)
                {
                    for (int i = 0; i < this.RulesTree.Selection.Count; i++)
                    {
                        TreeListNode node = this.RulesTree.Selection[i];
                        if (node.Checked)
                        {
                            visibilityDisable = BarItemVisibility.Always;
                        }
                        else
                        {
                            visibilityEnable = BarItemVisibility.Always;
                        }
                        if (visibilityDisable == BarItemVisibility.Always)
                        {
                            if (visibilityEnable == BarItemVisibility.Always)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (this.LatestContextMenuNode.Checked)
                {
                    visibilityDisable = BarItemVisibility.Always;
                }
                else
                {
                    visibilityEnable = BarItemVisibility.Always;
                }
                this.btnRMenuDisable.Visibility = visibilityDisable;
                this.btnRMenuEnable.Visibility = visibilityEnable;
            }
        }

        /// <summary>
        /// Mirrors the Delete key in the rules tree: one shared confirmation for several rows, the
        /// per-rule prompt for one.
        /// </summary>
        private void btnRMenuCancel_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    bool askQeustion = true;
                    if (RulesTree.Selection.Count > 1)
                    {
                        if (MessageBox.Show("Are you sure you want to delete the selected rules?", "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            askQeustion = false;
                        }
                        else
                        {
                            return;
                        }
                    }
                    List<TreeListNode> nodesToDelete = new List<TreeListNode>();
                    for (int i = 0; i < RulesTree.Selection.Count; i++)
                    {
                        TreeListNode node = RulesTree.Selection[i];
                        if (RemoveRule(node, false, askQeustion))
                        {
                            nodesToDelete.Add(node);
                        }
                    }
                    foreach (TreeListNode node in nodesToDelete)
                    {
                        RulesTree.DeleteNode(node);
                    }
                }
                else
                {
                    RemoveRule(this.LatestContextMenuNode, true);
                }
            }
        }

        private void btnRMenuEnable_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                EnableRule(this.LatestContextMenuNode, true);
                this.LatestContextMenuNode.Checked = true;
            }
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    for (int i = 0; i < this.RulesTree.Selection.Count; i++)
                    {
                        TreeListNode node = this.RulesTree.Selection[i];
                        EnableRule(node, true);
                        node.Checked = true;
                    }
                }
                else
                {
                    EnableRule(this.LatestContextMenuNode, true);
                    this.LatestContextMenuNode.Checked = true;
                }
            }
        }

        private void btnRMenuDisable_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                if (doSelection)
                {
                    for (int i = 0; i < this.RulesTree.Selection.Count; i++)
                    {
                        TreeListNode node = this.RulesTree.Selection[i];
                        EnableRule(node, false);
                        node.Checked = false;
                    }
                }
                else
                {
                    EnableRule(this.LatestContextMenuNode, false);
                    this.LatestContextMenuNode.Checked = false;
                }
            }
        }

        /// <summary>
        /// Makes the clicked row the only selection and opens the in-place editor on the focused
        /// cell. ChangeRulesContextMenuButtonsState already moved the focus to that row.
        /// </summary>
        private void btnRMenuEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.LatestContextMenuNode != null)
            {
                this.RulesTree.Selection.Clear();
                this.RulesTree.Selection.Add(this.LatestContextMenuNode);
                this.RulesTree.ShowEditor();
            }
        }

        /// <summary>
        /// Swaps the editor's value from the full sentence to the raw filter, so only the filter
        /// text is edited. The editor is then shrunk to fit inside the painted row strip, which is
        /// 2 pixels shorter than the row, and all text is selected for overtyping.
        /// </summary>
        private void RulesTree_ShownEditor(object sender, System.EventArgs e)
        {
            if (this.RulesTree.FocusedNode != null && this.RulesTree.FocusedNode.GetValue("RuleFilter") != null)
            {
                string filter = this.RulesTree.FocusedNode.GetValue("RuleFilter").ToString();
                this.RulesTree.ActiveEditor.EditValue = filter;
            }
            Rectangle rectangle = this.RulesTree.ActiveEditor.Bounds;
            this.RulesTree.ActiveEditor.Bounds = new Rectangle(rectangle.X + GetSizeFromDpiInt(1), rectangle.Y + 1, rectangle.Width - GetSizeFromDpiInt(2), rectangle.Height - 4);
            this.RulesTree.ActiveEditor.SelectAll();
        }

        /// <summary>
        /// The edited value is the filter loaded by RulesTree_ShownEditor. It is trimmed and, unless
        /// empty, saved through EditRule; then Text is rebuilt from the template and RuleFilter
        /// updated from the rule's filter, so the bold split in CustomDrawNodeCell stays in step.
        /// </summary>
        private void RulesTree_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            if (!(e.Node.TreeList == this.RulesTree))
            {
                return;
            }

            string newValue = e.Value.ToString().Trim();
            if (newValue.Length > 0)
                EditRule(e.Node, newValue);
            newValue = AddinModule.CurrentInstance.Tasks.GetTaskFromID(Convert.ToInt32(e.Node.GetValue("ID"))).FilterString;

            e.Node.SetValue("Text", string.Format("Alert me when an e-mail with the text \"{0}\" arrives", newValue));
            e.Node.SetValue("RuleFilter", newValue);
        }

        /// <summary>
        /// The text a rule is made of: a mail item's sender address, any other item's Subject.
        /// The item stays the caller's to release.
        /// </summary>
        private string GetStringFromOutlookItem(object item)
        {
            Microsoft.Office.Interop.Outlook.MailItem mailItem = item as Microsoft.Office.Interop.Outlook.MailItem;
            if (mailItem != null)
            {
                bool isExchange;
                return Utils.GetSenderSMTPAddress(mailItem, out isExchange);
            }
            return Convert.ToString(item.GetType().InvokeMember("Subject", System.Reflection.BindingFlags.GetProperty, null, item, new object[] { }));
        }

        /// <summary>
        /// Only plain-text drags are accepted, as a copy. Anything else shows the no-drop cursor.
        /// </summary>
        private void RulesTree_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// No node image is drawn while dragging over the tree.
        /// </summary>
        private void RulesTree_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            e.ImageIndex = -1;
        }

        /// <summary>
        /// A drop from the mail client is detected by its Object Descriptor. Its first selected
        /// item in the active explorer is then turned into text by GetStringFromOutlookItem. When
        /// that is not the case, or the text is blank, the plain text carried by the drop is used
        /// instead. Any non-blank result becomes a new rule through AddNewRule. COM references are
        /// released in finally.
        /// </summary>
        private void RulesTree_DragDrop(object sender, DragEventArgs e)
        {
            string droppedText = string.Empty;

            bool fromOutlook = false;
            if (e.Data.GetDataPresent("Object Descriptor"))
            {
                string SourceType = "";
                IO.MemoryStream stream = (IO.MemoryStream)e.Data.GetData("Object Descriptor");
                if (stream != null)
                {
                    byte[] raw = stream.ToArray();
                    stream.Close();
                    // Joins the descriptor's non-zero bytes, one character per byte, leaving out
                    // the final byte. The result is only searched case-insensitively for the word
                    // outlook.
                    for (int i = 0; i < raw.Length - 1; i++)
                    {
                        if (raw[i] > 0)
                        {
                            SourceType += System.Convert.ToChar(raw[i]);
                        }
                    }
                }
                if (SourceType.ToLower().Contains("outlook"))
                {
                    fromOutlook = true;
                }
            }
            bool hasItemText = false;
            if (fromOutlook)
            {
                Microsoft.Office.Interop.Outlook.Explorer explorer = null;
                Microsoft.Office.Interop.Outlook.Selection selection = null;
                try
                {
                    explorer = AddinModule.CurrentInstance.OutlookApp.ActiveExplorer();
                    if (explorer != null)
                    {
                        selection = explorer.Selection;
                        if (selection != null)
                        {
                            int selectionCount = selection.Count;
                            if (selectionCount > 0)
                            {
                                droppedText = string.Empty;
                                object item = null;
                                try
                                {
                                    // The COM Selection collection is one-based, so index 1 is the
                                    // first selected item.
                                    item = selection[1];
                                    droppedText += (droppedText != string.Empty ? System.Environment.NewLine + GetStringFromOutlookItem(item) : GetStringFromOutlookItem(item));
                                }
                                finally
                                {
                                    if (item != null)
                                        Marshal.ReleaseComObject(item);
                                    item = null;
                                }
                                if (droppedText != null && droppedText.Trim() != string.Empty)
                                {
                                    hasItemText = true;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (selection != null)
                        Marshal.ReleaseComObject(selection);
                    selection = null;
                    if (explorer != null)
                        Marshal.ReleaseComObject(explorer);
                    explorer = null;
                }
            }

            if (!hasItemText && e.Data.GetDataPresent(DataFormats.StringFormat))
            {
                droppedText = e.Data.GetData(DataFormats.StringFormat).ToString();
            }
            if ((droppedText != null) && (droppedText.Trim() != string.Empty))
            {
                AddNewRule(droppedText);
            }
        }

        /// <summary>
        /// Control-level drops are accepted only on the Rules page; the Alerts page refuses them.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (ActivePage == TabPages.Rules)
            {
                RulesTree_DragOver(this, drgevent);
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Runs the same handler as the rules tree. OnDragOver sets the effect to None on the
            // Alerts page, so drops there are not delivered.
            RulesTree_DragDrop(this, drgevent);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The caption fonts are owned by this control and disposed only on explicit disposal.
            if (disposing)
            {
                if (LinksFont != null)
                {
                    this.LinksFont.Dispose();
                }
                if (LinksOverFont != null)
                {
                    this.LinksOverFont.Dispose();
                }
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both trees and their columns, two bar managers with the Tools bar and the context
        /// menus, the tooltip controller and the add panel, all wired to the handlers above. Both
        /// trees start hidden with empty placeholder rows that the constructor clears. The sizes
        /// here are at 96 DPI until SetDpiScaling adjusts them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainControls));
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            this.AlertsTree = new DevExpress.XtraTreeList.TreeList();
            this.tlcEntryID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcFrom = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcSubject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcReceivedTime = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcFolder = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcRule = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDeleteButton = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManagerAlerts = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btnSettings = new DevExpress.XtraBars.BarButtonItem();
            this.btnAbout = new DevExpress.XtraBars.BarButtonItem();
            this.btnHelp = new DevExpress.XtraBars.BarButtonItem();
            this.btnSupport = new DevExpress.XtraBars.BarButtonItem();
            this.IxneNexButtonsDock = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.btnAMenuMarkAsRead = new DevExpress.XtraBars.BarButtonItem();
            this.btnAMenuOpen = new DevExpress.XtraBars.BarButtonItem();
            this.btnAMenuDelete = new DevExpress.XtraBars.BarButtonItem();
            this.btnAMenuMarkAsUnread = new DevExpress.XtraBars.BarButtonItem();
            this.btnAMenuSelectItem = new DevExpress.XtraBars.BarButtonItem();
            this.RulesTree = new DevExpress.XtraTreeList.TreeList();
            this.tlcID = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcCheckBox = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcText = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.RulesRepositoryEditor = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.tlcRuleFilter = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tlcDeleteRule = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.barManagerRules = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.btnRMenuCancel = new DevExpress.XtraBars.BarButtonItem();
            this.btnRMenuEnable = new DevExpress.XtraBars.BarButtonItem();
            this.btnRMenuDisable = new DevExpress.XtraBars.BarButtonItem();
            this.btnRMenuEdit = new DevExpress.XtraBars.BarButtonItem();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.AlertsContextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.RulesContextMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.AddPanel = new DevExpress.XtraEditors.PanelControl();
            this.picAddRule = new System.Windows.Forms.PictureBox();
            this.btnAddRule = new DevExpress.XtraEditors.SimpleButton();
            this.lAddRule = new DevExpress.XtraEditors.LabelControl();
            this.cmbAddRule = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.AlertsTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerAlerts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesRepositoryEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerRules)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlertsContextMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesContextMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddPanel)).BeginInit();
            this.AddPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddRule)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddRule.Properties)).BeginInit();
            this.SuspendLayout();

            this.AlertsTree.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.AlertsTree.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
            this.AlertsTree.Appearance.FocusedCell.Options.UseBackColor = true;
            this.AlertsTree.Appearance.FocusedCell.Options.UseForeColor = true;
            this.AlertsTree.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.AlertsTree.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.AlertsTree.Appearance.FocusedRow.Options.UseBackColor = true;
            this.AlertsTree.Appearance.FocusedRow.Options.UseForeColor = true;
            this.AlertsTree.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.AlertsTree.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.AlertsTree.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.AlertsTree.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
            this.AlertsTree.Appearance.SelectedRow.Options.UseBackColor = true;
            this.AlertsTree.Appearance.SelectedRow.Options.UseForeColor = true;
            this.AlertsTree.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.AlertsTree.ColumnPanelRowHeight = 26;
            this.AlertsTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                this.tlcEntryID,
                this.tlcFrom,
                this.tlcSubject,
                this.tlcReceivedTime,
                this.tlcFolder,
                this.tlcRule,
                this.tlcDeleteButton});
            this.AlertsTree.FixedLineWidth = 1;
            this.AlertsTree.Location = new System.Drawing.Point(76, 39);
            this.AlertsTree.MenuManager = this.barManagerAlerts;
            this.AlertsTree.Name = "AlertsTree";
            this.AlertsTree.BeginUnboundLoad();
            this.AlertsTree.AppendNode(new object[7], -1, 0, 0, 4);
            this.AlertsTree.AppendNode(new object[7], -1, 0, 0, 5);
            this.AlertsTree.AppendNode(new object[7], -1, 0, 0, 5);
            this.AlertsTree.EndUnboundLoad();
            this.AlertsTree.OptionsBehavior.AllowExpandOnDblClick = false;
            this.AlertsTree.OptionsBehavior.Editable = false;
            this.AlertsTree.OptionsBehavior.ImmediateEditor = false;
            this.AlertsTree.OptionsBehavior.KeepSelectedOnClick = false;
            this.AlertsTree.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.AlertsTree.OptionsSelection.MultiSelect = true;
            this.AlertsTree.OptionsView.ShowFocusedFrame = false;
            this.AlertsTree.OptionsView.ShowHorzLines = false;
            this.AlertsTree.OptionsView.ShowIndentAsRowStyle = true;
            this.AlertsTree.OptionsView.ShowIndicator = false;
            this.AlertsTree.OptionsView.ShowRoot = false;
            this.AlertsTree.OptionsView.ShowVertLines = false;
            this.AlertsTree.RowHeight = 28;
            this.AlertsTree.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            this.AlertsTree.Size = new System.Drawing.Size(425, 72);
            this.AlertsTree.TabIndex = 1;
            this.AlertsTree.Visible = false;
            this.AlertsTree.ColumnChanged += new DevExpress.XtraTreeList.ColumnChangedEventHandler(this.AlertsTree_ColumnChanged);
            this.AlertsTree.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.AlertsTree_NodeCellStyle);
            this.AlertsTree.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.CustomDrawColumnHeader);
            this.AlertsTree.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.CustomDrawNodeCell);
            this.AlertsTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AlertsTree_KeyDown);
            this.AlertsTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseClick);
            this.AlertsTree.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.AlertsTree_MouseDoubleClick);
            this.AlertsTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseMove);
            this.AlertsTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AlertsTree_MouseUp);

            this.tlcEntryID.Caption = "EntryID";
            this.tlcEntryID.FieldName = "EntryID";
            this.tlcEntryID.Name = "tlcEntryID";
            this.tlcEntryID.OptionsColumn.AllowEdit = false;

            this.tlcFrom.Caption = "From";
            this.tlcFrom.FieldName = "From";
            this.tlcFrom.Name = "tlcFrom";
            this.tlcFrom.OptionsColumn.AllowEdit = false;
            this.tlcFrom.OptionsColumn.AllowSort = false;
            this.tlcFrom.Visible = true;
            this.tlcFrom.VisibleIndex = 0;
            this.tlcFrom.Width = 73;

            this.tlcSubject.Caption = "Subject";
            this.tlcSubject.FieldName = "Subject";
            this.tlcSubject.Name = "tlcSubject";
            this.tlcSubject.OptionsColumn.AllowEdit = false;
            this.tlcSubject.OptionsColumn.AllowSort = false;
            this.tlcSubject.Visible = true;
            this.tlcSubject.VisibleIndex = 1;
            this.tlcSubject.Width = 162;

            this.tlcReceivedTime.Caption = "Received";
            this.tlcReceivedTime.FieldName = "ReceivedTime";
            this.tlcReceivedTime.Name = "tlcReceivedTime";
            this.tlcReceivedTime.OptionsColumn.AllowEdit = false;
            this.tlcReceivedTime.OptionsColumn.AllowSort = false;
            this.tlcReceivedTime.Visible = true;
            this.tlcReceivedTime.VisibleIndex = 2;
            this.tlcReceivedTime.Width = 47;

            this.tlcFolder.Caption = "Folder";
            this.tlcFolder.FieldName = "Folder";
            this.tlcFolder.Name = "tlcFolder";
            this.tlcFolder.OptionsColumn.AllowEdit = false;
            this.tlcFolder.OptionsColumn.AllowSort = false;
            this.tlcFolder.Visible = true;
            this.tlcFolder.VisibleIndex = 3;
            this.tlcFolder.Width = 54;

            this.tlcRule.Caption = "Rule";
            this.tlcRule.FieldName = "Rule";
            this.tlcRule.Name = "tlcRule";
            this.tlcRule.OptionsColumn.AllowEdit = false;
            this.tlcRule.OptionsColumn.AllowSort = false;
            this.tlcRule.Visible = true;
            this.tlcRule.VisibleIndex = 4;
            this.tlcRule.Width = 37;

            this.tlcDeleteButton.FieldName = "Delete";
            this.tlcDeleteButton.MinWidth = 35;
            this.tlcDeleteButton.Name = "tlcDeleteButton";
            this.tlcDeleteButton.OptionsColumn.AllowEdit = false;
            this.tlcDeleteButton.OptionsColumn.AllowMove = false;
            this.tlcDeleteButton.OptionsColumn.AllowSize = false;
            this.tlcDeleteButton.OptionsColumn.AllowSort = false;
            this.tlcDeleteButton.OptionsColumn.FixedWidth = true;
            this.tlcDeleteButton.Visible = true;
            this.tlcDeleteButton.VisibleIndex = 5;
            this.tlcDeleteButton.Width = 35;

            this.barManagerAlerts.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                this.bar1});
            this.barManagerAlerts.DockControls.Add(this.barDockControlTop);
            this.barManagerAlerts.DockControls.Add(this.barDockControlBottom);
            this.barManagerAlerts.DockControls.Add(this.barDockControlLeft);
            this.barManagerAlerts.DockControls.Add(this.barDockControlRight);
            this.barManagerAlerts.DockControls.Add(this.IxneNexButtonsDock);
            this.barManagerAlerts.Form = this;
            this.barManagerAlerts.Images = this.imageList16;
            this.barManagerAlerts.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.barButtonItem1,
                this.btnAMenuMarkAsRead,
                this.btnAMenuOpen,
                this.btnAMenuDelete,
                this.btnAMenuMarkAsUnread,
                this.btnAbout,
                this.btnHelp,
                this.btnSupport,
                this.btnAMenuSelectItem,
                this.btnSettings});
            this.barManagerAlerts.MaxItemId = 11;

            this.bar1.BarName = "Tools";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.bar1.FloatLocation = new System.Drawing.Point(747, 146);
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.btnSettings),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnAbout),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnHelp),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnSupport)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            this.bar1.StandaloneBarDockControl = this.IxneNexButtonsDock;
            this.bar1.Text = "Custom 2";

            this.btnSettings.Caption = "Scanned accounts";
            this.btnSettings.Description = "Choose the accounts you want to scan";
            this.btnSettings.Glyph = Properties.Resources.ico_options;
            this.btnSettings.Hint = "Choose the accounts you want to scan";
            this.btnSettings.Id = 10;
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSettings_ItemClick);

            this.btnAbout.Caption = "About";
            this.btnAbout.Description = "See the add-in version details";
            this.btnAbout.Glyph = Properties.Resources.ico_about;
            this.btnAbout.Hint = "See the add-in version details";
            this.btnAbout.Id = 6;
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAbout_ItemClick);

            this.btnHelp.Caption = "Help";
            this.btnHelp.Description = "Open help file";
            this.btnHelp.Glyph = Properties.Resources.ico_help;
            this.btnHelp.Hint = "Open help file";
            this.btnHelp.Id = 7;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnHelp_ItemClick);

            this.btnSupport.Caption = "Support";
            this.btnSupport.Description = "Write an email to support";
            this.btnSupport.Glyph = Properties.Resources.ico_support;
            this.btnSupport.Hint = "Write an email to support";
            this.btnSupport.Id = 8;
            this.btnSupport.Name = "btnSupport";
            this.btnSupport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnSupport_ItemClick);

            this.IxneNexButtonsDock.Location = new System.Drawing.Point(0, 0);
            this.IxneNexButtonsDock.Name = "IxneNexButtonsDock";
            this.IxneNexButtonsDock.Size = new System.Drawing.Size(100, 26);
            this.IxneNexButtonsDock.Text = "standaloneBarDockControl1";

            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "delete.png");
            this.imageList16.Images.SetKeyName(1, "deleteall.png");
            this.imageList16.Images.SetKeyName(2, "Edit.png");
            this.imageList16.Images.SetKeyName(3, "open.png");
            this.imageList16.Images.SetKeyName(4, "read.png");
            this.imageList16.Images.SetKeyName(5, "unread.png");
            this.imageList16.Images.SetKeyName(6, "disable.ico");
            this.imageList16.Images.SetKeyName(7, "enable.ico");
            this.imageList16.Images.SetKeyName(8, "read-h.png");
            this.imageList16.Images.SetKeyName(9, "unread-h.png");
            this.imageList16.Images.SetKeyName(10, "switchfolder_16.png");
            this.imageList16.Images.SetKeyName(11, "icon-1.png");
            this.imageList16.Images.SetKeyName(12, "icon-2.png");

            this.barButtonItem1.Caption = "Delete all";
            this.barButtonItem1.Id = 0;
            this.barButtonItem1.ImageIndex = 2;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            this.btnAMenuMarkAsRead.Caption = "Mark As Read";
            this.btnAMenuMarkAsRead.Id = 1;
            this.btnAMenuMarkAsRead.ImageIndex = 5;
            this.btnAMenuMarkAsRead.Name = "btnAMenuMarkAsRead";
            this.btnAMenuMarkAsRead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAMenuMarkAsRead_ItemClick);

            this.btnAMenuOpen.Caption = "Open";
            this.btnAMenuOpen.Id = 3;
            this.btnAMenuOpen.ImageIndex = 3;
            this.btnAMenuOpen.Name = "btnAMenuOpen";
            this.btnAMenuOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAMenuOpen_ItemClick);

            this.btnAMenuDelete.Caption = "Delete";
            this.btnAMenuDelete.Id = 4;
            this.btnAMenuDelete.ImageIndex = 0;
            this.btnAMenuDelete.Name = "btnAMenuDelete";
            this.btnAMenuDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAMenuDelete_ItemClick);

            this.btnAMenuMarkAsUnread.Caption = "Mark As Unread";
            this.btnAMenuMarkAsUnread.Id = 5;
            this.btnAMenuMarkAsUnread.ImageIndex = 4;
            this.btnAMenuMarkAsUnread.Name = "btnAMenuMarkAsUnread";
            this.btnAMenuMarkAsUnread.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAMenuMarkAsUnread_ItemClick);

            this.btnAMenuSelectItem.Caption = "Switch to containing folder";
            this.btnAMenuSelectItem.Id = 9;
            this.btnAMenuSelectItem.ImageIndex = 10;
            this.btnAMenuSelectItem.Name = "btnAMenuSelectItem";
            this.btnAMenuSelectItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnAMenuSelectItem_ItemClick);

            this.RulesTree.AllowDrop = true;
            this.RulesTree.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.RulesTree.Appearance.FocusedCell.ForeColor = System.Drawing.Color.White;
            this.RulesTree.Appearance.FocusedCell.Options.UseBackColor = true;
            this.RulesTree.Appearance.FocusedCell.Options.UseForeColor = true;
            this.RulesTree.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.RulesTree.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.RulesTree.Appearance.FocusedRow.Options.UseBackColor = true;
            this.RulesTree.Appearance.FocusedRow.Options.UseForeColor = true;
            this.RulesTree.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.RulesTree.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.RulesTree.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(101, 145, 191);
            this.RulesTree.Appearance.SelectedRow.ForeColor = System.Drawing.Color.White;
            this.RulesTree.Appearance.SelectedRow.Options.UseBackColor = true;
            this.RulesTree.Appearance.SelectedRow.Options.UseForeColor = true;
            this.RulesTree.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.RulesTree.ColumnPanelRowHeight = 26;
            this.RulesTree.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                this.tlcID,
                this.tlcCheckBox,
                this.tlcText,
                this.tlcRuleFilter,
                this.tlcDeleteRule});
            this.RulesTree.FixedLineWidth = 1;
            this.RulesTree.Location = new System.Drawing.Point(76, 127);
            this.RulesTree.MenuManager = this.barManagerRules;
            this.RulesTree.Name = "RulesTree";
            this.RulesTree.BeginUnboundLoad();
            this.RulesTree.AppendNode(new object[5], -1);
            this.RulesTree.AppendNode(new object[5], -1);
            this.RulesTree.AppendNode(new object[5], -1);
            this.RulesTree.AppendNode(new object[5], -1);
            this.RulesTree.AppendNode(new object[5], -1);
            this.RulesTree.EndUnboundLoad();
            this.RulesTree.OptionsBehavior.AllowExpandOnDblClick = false;
            this.RulesTree.OptionsBehavior.AutoSelectAllInEditor = false;
            this.RulesTree.OptionsBehavior.ExpandNodeOnDrag = false;
            this.RulesTree.OptionsBehavior.ImmediateEditor = false;
            this.RulesTree.OptionsBehavior.KeepSelectedOnClick = false;
            this.RulesTree.OptionsBehavior.MoveOnEdit = false;
            this.RulesTree.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.RulesTree.OptionsSelection.MultiSelect = true;
            this.RulesTree.OptionsView.ShowFocusedFrame = false;
            this.RulesTree.OptionsView.ShowHorzLines = false;
            this.RulesTree.OptionsView.ShowIndentAsRowStyle = true;
            this.RulesTree.OptionsView.ShowIndicator = false;
            this.RulesTree.OptionsView.ShowRoot = false;
            this.RulesTree.OptionsView.ShowVertLines = false;
            this.RulesTree.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                this.RulesRepositoryEditor});
            this.RulesTree.RowHeight = 28;
            this.RulesTree.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowAlways;
            this.RulesTree.Size = new System.Drawing.Size(425, 75);
            this.RulesTree.TabIndex = 2;
            this.RulesTree.ToolTipController = this.toolTipController;
            this.RulesTree.Visible = false;
            this.RulesTree.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.RulesTree_AfterCheckNode);
            this.RulesTree.CalcNodeDragImageIndex += new DevExpress.XtraTreeList.CalcNodeDragImageIndexEventHandler(this.RulesTree_CalcNodeDragImageIndex);
            this.RulesTree.ShownEditor += new System.EventHandler(this.RulesTree_ShownEditor);
            this.RulesTree.CustomDrawColumnHeader += new DevExpress.XtraTreeList.CustomDrawColumnHeaderEventHandler(this.CustomDrawColumnHeader);
            this.RulesTree.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.CustomDrawNodeCell);
            this.RulesTree.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.RulesTree_CellValueChanged);
            this.RulesTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.RulesTree_DragDrop);
            this.RulesTree.DragOver += new System.Windows.Forms.DragEventHandler(this.RulesTree_DragOver);
            this.RulesTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RulesTree_KeyDown);
            this.RulesTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseClick);
            this.RulesTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseMove);
            this.RulesTree.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RulesTree_MouseUp);

            this.tlcID.Caption = "ID";
            this.tlcID.FieldName = "ID";
            this.tlcID.Name = "tlcID";

            this.tlcCheckBox.FieldName = "CheckBox";
            this.tlcCheckBox.Name = "tlcCheckBox";
            this.tlcCheckBox.OptionsColumn.AllowEdit = false;
            this.tlcCheckBox.OptionsColumn.AllowMove = false;
            this.tlcCheckBox.OptionsColumn.AllowSize = false;
            this.tlcCheckBox.OptionsColumn.AllowSort = false;
            this.tlcCheckBox.OptionsColumn.FixedWidth = true;
            this.tlcCheckBox.Visible = true;
            this.tlcCheckBox.VisibleIndex = 0;
            this.tlcCheckBox.Width = 22;

            this.tlcText.ColumnEdit = this.RulesRepositoryEditor;
            this.tlcText.FieldName = "Text";
            this.tlcText.Name = "tlcText";
            this.tlcText.OptionsColumn.AllowMove = false;
            this.tlcText.OptionsColumn.AllowSort = false;
            this.tlcText.Visible = true;
            this.tlcText.VisibleIndex = 1;
            this.tlcText.Width = 235;

            this.RulesRepositoryEditor.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.RulesRepositoryEditor.Appearance.BackColor = System.Drawing.Color.White;
            this.RulesRepositoryEditor.Appearance.BackColor2 = System.Drawing.Color.White;
            this.RulesRepositoryEditor.Appearance.BorderColor = System.Drawing.Color.Black;
            this.RulesRepositoryEditor.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.RulesRepositoryEditor.Appearance.ForeColor = System.Drawing.Color.Black;
            this.RulesRepositoryEditor.Appearance.Options.UseBackColor = true;
            this.RulesRepositoryEditor.Appearance.Options.UseBorderColor = true;
            this.RulesRepositoryEditor.Appearance.Options.UseFont = true;
            this.RulesRepositoryEditor.Appearance.Options.UseForeColor = true;
            this.RulesRepositoryEditor.AppearanceFocused.BackColor = System.Drawing.Color.White;
            this.RulesRepositoryEditor.AppearanceFocused.BackColor2 = System.Drawing.Color.White;
            this.RulesRepositoryEditor.AppearanceFocused.BorderColor = System.Drawing.Color.Black;
            this.RulesRepositoryEditor.AppearanceFocused.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.RulesRepositoryEditor.AppearanceFocused.ForeColor = System.Drawing.Color.Black;
            this.RulesRepositoryEditor.AppearanceFocused.Options.UseBackColor = true;
            this.RulesRepositoryEditor.AppearanceFocused.Options.UseBorderColor = true;
            this.RulesRepositoryEditor.AppearanceFocused.Options.UseFont = true;
            this.RulesRepositoryEditor.AppearanceFocused.Options.UseForeColor = true;
            this.RulesRepositoryEditor.AutoHeight = false;
            this.RulesRepositoryEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.RulesRepositoryEditor.Name = "RulesRepositoryEditor";
            this.RulesRepositoryEditor.UseParentBackground = true;

            this.tlcRuleFilter.Caption = "tlcRuleFilter";
            this.tlcRuleFilter.FieldName = "RuleFilter";
            this.tlcRuleFilter.Name = "tlcRuleFilter";

            this.tlcDeleteRule.FieldName = "DeleteRule";
            this.tlcDeleteRule.MinWidth = 35;
            this.tlcDeleteRule.Name = "tlcDeleteRule";
            this.tlcDeleteRule.OptionsColumn.AllowEdit = false;
            this.tlcDeleteRule.OptionsColumn.AllowMove = false;
            this.tlcDeleteRule.OptionsColumn.AllowSize = false;
            this.tlcDeleteRule.OptionsColumn.AllowSort = false;
            this.tlcDeleteRule.OptionsColumn.FixedWidth = true;
            this.tlcDeleteRule.Visible = true;
            this.tlcDeleteRule.VisibleIndex = 2;
            this.tlcDeleteRule.Width = 35;

            this.barManagerRules.DockControls.Add(this.barDockControl1);
            this.barManagerRules.DockControls.Add(this.barDockControl2);
            this.barManagerRules.DockControls.Add(this.barDockControl3);
            this.barManagerRules.DockControls.Add(this.barDockControl4);
            this.barManagerRules.Form = this;
            this.barManagerRules.Images = this.imageList16;
            this.barManagerRules.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.btnRMenuCancel,
                this.btnRMenuEnable,
                this.btnRMenuDisable,
                this.btnRMenuEdit});
            this.barManagerRules.MaxItemId = 12;

            this.btnRMenuCancel.Caption = "Delete";
            this.btnRMenuCancel.Id = 5;
            this.btnRMenuCancel.ImageIndex = 0;
            this.btnRMenuCancel.Name = "btnRMenuCancel";
            this.btnRMenuCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRMenuCancel_ItemClick);

            this.btnRMenuEnable.Caption = "Enable";
            this.btnRMenuEnable.Id = 9;
            this.btnRMenuEnable.ImageIndex = 7;
            this.btnRMenuEnable.Name = "btnRMenuEnable";
            this.btnRMenuEnable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRMenuEnable_ItemClick);

            this.btnRMenuDisable.Caption = "Disable";
            this.btnRMenuDisable.Id = 10;
            this.btnRMenuDisable.ImageIndex = 6;
            this.btnRMenuDisable.Name = "btnRMenuDisable";
            this.btnRMenuDisable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRMenuDisable_ItemClick);

            this.btnRMenuEdit.Caption = "Edit";
            this.btnRMenuEdit.Id = 11;
            this.btnRMenuEdit.ImageIndex = 2;
            this.btnRMenuEdit.Name = "btnRMenuEdit";
            this.btnRMenuEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnRMenuEdit_ItemClick);

            this.toolTipController.ReshowDelay = 1;
            this.toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;

            this.AlertsContextMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.btnAMenuMarkAsRead),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnAMenuMarkAsUnread),
                new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.btnAMenuOpen, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnAMenuDelete),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnAMenuSelectItem)});
            this.AlertsContextMenu.Manager = this.barManagerAlerts;
            this.AlertsContextMenu.Name = "AlertsContextMenu";

            this.RulesContextMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.btnRMenuEdit),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnRMenuEnable),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnRMenuDisable),
                new DevExpress.XtraBars.LinkPersistInfo(this.btnRMenuCancel)});
            this.RulesContextMenu.Manager = this.barManagerRules;
            this.RulesContextMenu.Name = "RulesContextMenu";

            this.AddPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.AddPanel.Appearance.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.AddPanel.Appearance.Options.UseBackColor = true;
            this.AddPanel.Appearance.Options.UseFont = true;
            this.AddPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.AddPanel.Controls.Add(this.picAddRule);
            this.AddPanel.Controls.Add(this.btnAddRule);
            this.AddPanel.Controls.Add(this.lAddRule);
            this.AddPanel.Controls.Add(this.cmbAddRule);
            this.AddPanel.Location = new System.Drawing.Point(60, 219);
            this.AddPanel.Name = "AddPanel";
            this.AddPanel.Size = new System.Drawing.Size(441, 51);
            this.AddPanel.TabIndex = 9;
            this.AddPanel.Visible = false;
            this.AddPanel.SizeChanged += new System.EventHandler(this.AddPanel_SizeChanged);

            this.picAddRule.Image = Properties.Resources.plus;
            this.picAddRule.Location = new System.Drawing.Point(15, 17);
            this.picAddRule.Name = "picAddRule";
            this.picAddRule.Size = new System.Drawing.Size(16, 16);
            this.picAddRule.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picAddRule.TabIndex = 3;
            this.picAddRule.TabStop = false;

            this.btnAddRule.Location = new System.Drawing.Point(361, 13);
            this.btnAddRule.MaximumSize = new System.Drawing.Size(75, 23);
            this.btnAddRule.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnAddRule.Name = "btnAddRule";
            this.btnAddRule.Size = new System.Drawing.Size(75, 23);
            toolTipTitleItem1.Text = "Add rule";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "Click to add a new rule";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.btnAddRule.SuperTip = superToolTip1;
            this.btnAddRule.TabIndex = 2;
            this.btnAddRule.Text = "Add rule";
            this.btnAddRule.Click += new System.EventHandler(this.btnAddRule_Click);

            this.lAddRule.Appearance.Options.UseTextOptions = true;
            this.lAddRule.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.lAddRule.Location = new System.Drawing.Point(36, 18);
            this.lAddRule.Name = "lAddRule";
            this.lAddRule.Size = new System.Drawing.Size(78, 13);
            toolTipItem2.Text = "Alert me when an email with the following text arrives";
            superToolTip2.Items.Add(toolTipItem2);
            this.lAddRule.SuperTip = superToolTip2;
            this.lAddRule.TabIndex = 1;
            this.lAddRule.Text = "Enter alert text:";

            this.cmbAddRule.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbAddRule.Location = new System.Drawing.Point(117, 15);
            this.cmbAddRule.MaximumSize = new System.Drawing.Size(300, 20);
            this.cmbAddRule.MenuManager = this.barManagerAlerts;
            this.cmbAddRule.MinimumSize = new System.Drawing.Size(170, 0);
            this.cmbAddRule.Name = "cmbAddRule";
            this.cmbAddRule.Size = new System.Drawing.Size(238, 20);
            this.cmbAddRule.TabIndex = 0;
            this.cmbAddRule.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Edit_KeyDown);

            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.AddPanel);
            this.Controls.Add(this.RulesTree);
            this.Controls.Add(this.AlertsTree);
            this.Controls.Add(this.IxneNexButtonsDock);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Controls.Add(this.barDockControl3);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl2);
            this.Controls.Add(this.barDockControl1);
            this.Name = "MainControls";
            this.Size = new System.Drawing.Size(641, 303);
            ((System.ComponentModel.ISupportInitialize)(this.AlertsTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerAlerts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesRepositoryEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerRules)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AlertsContextMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RulesContextMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.AddPanel)).EndInit();
            this.AddPanel.ResumeLayout(false);
            this.AddPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddRule)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAddRule.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Rows carry EntryID, From, Subject, ReceivedTime, Folder and Rule. EntryID is never made
        /// visible and serves as the key for every message command.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList AlertsTree;
        /// <summary>
        /// Rows carry ID, Text and RuleFilter. ID and RuleFilter are never made visible, and the
        /// CheckBox and DeleteRule cells are painted by CustomDrawNodeCell.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList RulesTree;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcEntryID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcFrom;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcSubject;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcReceivedTime;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDeleteButton;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcID;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcText;
        private DevExpress.XtraBars.BarButtonItem btnAMenuMarkAsRead;
        private DevExpress.XtraBars.BarButtonItem btnAMenuOpen;
        private DevExpress.XtraBars.PopupMenu AlertsContextMenu;
        private DevExpress.XtraBars.BarButtonItem btnAMenuDelete;
        private DevExpress.XtraBars.BarButtonItem btnRMenuCancel;
        private DevExpress.XtraBars.PopupMenu RulesContextMenu;
        private DevExpress.XtraBars.BarButtonItem btnAMenuMarkAsUnread;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcDeleteRule;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRuleFilter;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarButtonItem btnAbout;
        /// <summary>
        /// Hosts the Tools bar with the Settings, About, Help and Support buttons. It is hidden
        /// while minimized and placed above the frame by SetControlsSizesAndLocations.
        /// </summary>
        private DevExpress.XtraBars.StandaloneBarDockControl IxneNexButtonsDock;
        private DevExpress.XtraBars.BarButtonItem btnHelp;
        private DevExpress.XtraBars.BarButtonItem btnSupport;

        private DevExpress.XtraBars.BarManager barManagerAlerts;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarManager barManagerRules;
        private DevExpress.XtraBars.BarDockControl barDockControl1;
        private DevExpress.XtraBars.BarDockControl barDockControl2;
        private DevExpress.XtraBars.BarDockControl barDockControl3;
        private DevExpress.XtraBars.BarDockControl barDockControl4;
        private System.Windows.Forms.ImageList imageList16;
        /// <summary>
        /// Shown only on the Rules page, pinned to the bottom of the frame. Its children are
        /// chained by SetAddPanelChildsLocations.
        /// </summary>
        DevExpress.XtraEditors.PanelControl AddPanel;
        DevExpress.XtraEditors.SimpleButton btnAddRule;
        DevExpress.XtraEditors.LabelControl lAddRule;
        DevExpress.XtraEditors.ComboBoxEdit cmbAddRule;
        System.Windows.Forms.PictureBox picAddRule;
        private DevExpress.XtraBars.BarButtonItem btnRMenuEnable;
        private DevExpress.XtraBars.BarButtonItem btnRMenuDisable;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit RulesRepositoryEditor;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcCheckBox;
        private DevExpress.XtraBars.BarButtonItem btnRMenuEdit;
        private DevExpress.XtraBars.BarButtonItem btnAMenuSelectItem;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcFolder;
        private DevExpress.XtraTreeList.Columns.TreeListColumn tlcRule;
        private DevExpress.XtraBars.BarButtonItem btnSettings;
    }
}
