/*
 * The small top-most window that tells of new alerts. It sits near the screen's lower right (or
 * at the saved popup location) and draws the caption and the unread count in the edition's colours
 * on the highlighted skin; a click on it hides it and opens the pane on the Alerts tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.AddIns.olImportantMail
{
    /// <summary>
    /// A borderless, top-most window that shows without taking focus and announces the unread
    /// count. The constructor sizes it by edition and places it at the saved location or near the
    /// primary screen's lower right. SetTasks supplies the ImportantTasks that OnPaint reads for
    /// the count and that OnClick calls after hiding the window. Until SetTasks is called, OnPaint
    /// draws only the background and caption. OnPaint takes colours, skin and caption height from
    /// the edition, then draws the text in the two lines that GetTextLines builds.
    /// </summary>
    public class ImportantPopup : Form
    {
        private ImportantTasks Tasks;

        public ImportantPopup()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Important Mail Alert";
            this.Cursor = Cursors.Hand;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            // Edition is read from the running module here, so the Halloween height is fixed when
            // the window is built and is not changed by a later edition switch.
            this.Size = new Size(Consts.PopupWidth, Edition == Editions.Halloween ? Consts.PopupHeightHalloween : Consts.PopupHeight);
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Point.Empty means no saved location. For example, a 1920x1040 working area and a
            // 300x100 popup give (1610, 930), 10 pixels in from the corner.
            this.Location = AddinSettings.PopupWindowLocation != Point.Empty ? AddinSettings.PopupWindowLocation
                : new Point(area.Right - this.Width - 10, area.Bottom - this.Height - 10);
        }

        internal void SetTasks(ImportantTasks tasks)
        {
            Tasks = tasks;
        }

        protected override bool ShowWithoutActivation
        {
            // Returning true lets Show display the popup without pulling focus away from the
            // window the user is working in.
            get { return true; }
        }

        private Editions Edition
        {
            get { return AddinModule.CurrentInstance.Edition; }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            this.Hide();
            Tasks.OpenFindedList(true);
        }

        /// <summary>
        /// Consts.TextPopupWindow for the unread count, in two lines: the second starts with
        /// TextPopupSecondLineStartWith, or, when the first would not fit, the first ends with
        /// TextPopupFirstLineEndsWith.
        /// </summary>
        private string[] GetTextLines(Graphics g, Font font)
        {
            int count = Tasks.UnreadCount;
            // The five arguments agree with the count. For example, 1 gives "is", 1, "", "s",
            // "it", and 3 gives "are", 3, "s", "", "them".
            string text = String.Format(Consts.TextPopupWindow, count == 1 ? "is" : "are", count, count == 1 ? "" : "s", count == 1 ? "s" : "", count == 1 ? "it" : "them");
            int split = text.IndexOf(Consts.TextPopupSecondLineStartWith);
            // Width - 16 is the text width left by the 8-pixel margins on each side. If the first
            // line would not fit, the split moves to just after the first-line end marker.
            if (g.MeasureString(text.Substring(0, split), font).Width > this.Width - 16)
                split = text.IndexOf(Consts.TextPopupFirstLineEndsWith) + Consts.TextPopupFirstLineEndsWith.Length;
            return new string[] { text.Substring(0, split).Trim(), text.Substring(split).Trim() };
        }

        private static void DrawShadowedString(Graphics g, string text, Font font, Color color, Color shadow, Rectangle bounds)
        {
            // The shadow is drawn one pixel lower first, so the main text is painted over it.
            using (Brush shadowBrush = new SolidBrush(shadow))
                g.DrawString(text, font, shadowBrush, new Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height));
            using (Brush brush = new SolidBrush(color))
                g.DrawString(text, font, brush, bounds);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color captionColor = Consts.PopupCaptionColor;
            Color captionShadow = Consts.PopupCaptionShadowColor;
            Color textColor = Consts.PopupTextColor;
            Skins skin = Skins.Black;
            int captionHeight = 26;
            if (Edition == Editions.Halloween)
            {
                captionColor = Consts.PopupCaptionColorHalloween;
                captionShadow = Consts.PopupCaptionShadowColorHalloween;
                textColor = Consts.PopupTextColorHalloween;
                skin = Skins.Halloween;
                captionHeight = Consts.PopupCaptionHeightHalloween;
            }
            else if (Edition == Editions.NewYear)
            {
                captionColor = Consts.PopupCaptionColorNewYear;
                captionShadow = Consts.PopupCaptionShadowColorNewYear;
                textColor = Consts.PopupTextColorNewYear;
                skin = Skins.NewYear;
            }

            // The whole client area gets the highlighted background. The Halloween edition then
            // repaints the caption strip with the plain variant.
            AddinPainter.DrawMinimizedPaneBackground(this.ClientRectangle, g, skin, true);
            if (Edition == Editions.Halloween)
                AddinPainter.DrawMinimizedPaneBackground(new Rectangle(0, 0, this.Width, captionHeight), g, skin, false);

            using (Font captionFont = new Font("Segoe UI", 10F, FontStyle.Bold))
                DrawShadowedString(g, this.Text, captionFont, captionColor, captionShadow, new Rectangle(8, 4, this.Width - 16, captionHeight - 4));
            if (Tasks == null)
                return;
            using (Font textFont = new Font("Segoe UI", 9F))
            {
                string[] lines = GetTextLines(g, textFont);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Lines stack below the caption with 6 pixels of gap. For example, a font
                    // height of 15 and a caption of 26 put the lines at y 32 and 49.
                    Rectangle line = new Rectangle(8, captionHeight + 6 + i * (textFont.Height + 2), this.Width - 16, textFont.Height + 2);
                    // Only the New Year edition gives the body text a shadow. The other editions
                    // draw it flat.
                    if (Edition == Editions.NewYear)
                        DrawShadowedString(g, lines[i], textFont, textColor, Consts.PopupTextShadowColorNewYear, line);
                    else
                        using (Brush brush = new SolidBrush(textColor))
                            g.DrawString(lines[i], textFont, brush, line);
                }
            }
        }
    }
}
