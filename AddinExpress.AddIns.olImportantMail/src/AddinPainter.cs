/*
 * Paints the skinned alert pane onto a Graphics supplied by the caller, using slices of a skin
 * bitmap: ResourcesManager.GetSkinPart gives the source rectangle of each piece and GetSkinBmp
 * gives the bitmap. Backgrounds and tabs are built as nine-slice frames: corners are drawn at
 * their native size, edges are stretched between them and the centre fills what is left, so each
 * later rectangle is worked out from the ones drawn before it. Fixed offsets are logical 96-DPI
 * pixels and pass through GetSizeFromDpiInt. The Yellow flag switches to the Yellow skin and its
 * own parts and colours, and Edition chooses seasonal colours and embedded images. Some methods
 * return the rectangle they drew: DrawCloseButton's result feeds DrawMinMaxButton, and
 * DrawEditionImage's result feeds DrawEditionLight.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection;
using System.IO;

namespace AddinExpress.AddIns.olImportantMail
{
    /// <summary>
    /// Provides the drawing routines.
    /// </summary>
	internal static class AddinPainter
	{
        /// <summary>
        /// Reads the edition from AddinModule.CurrentInstance on every access rather than caching
        /// it, so a paint always uses the current value; AddinModule.CurrentInstance must be set
        /// before any drawing method runs.
        /// </summary>
        internal static Editions Edition
        {
            get
            {
                return AddinModule.CurrentInstance.Edition;
            }
        }

        /// <summary>
        /// Converts a size at 96 DPI to device pixels using the horizontal DPI only, and that
        /// factor is applied to heights as well. Convert.ToInt32 rounds to the nearest integer with
        /// ties to even: 32 at 144 DPI gives 48, 11 at 120 DPI gives 13.75 and becomes 14, and 6 at
        /// 120 DPI gives 7.5 and becomes 8.
        /// </summary>
        private static int GetSizeFromDpiInt(Graphics g, int BaseSize)
        {
            float size = BaseSize * (g.DpiX / 96.0F);
            return Convert.ToInt32(size);
        }

        /// <summary>
        /// Draws the window background.
        /// </summary>
        internal static void DrawMinimizedPaneBackground(Rectangle Bounds, Graphics g, Skins Skin, bool Yellow)
        {
            // The yellow minimized pane skips the skin completely: it draws a one-pixel black
            // outline and stretches the yellow gradient over everything inside it, then returns.
            if (Yellow)
            {
                Pen bp = new Pen(Color.Black);
                // Width and height are reduced by one because DrawRectangle with a one-pixel pen
                // covers the pixel at X+Width, and without the reduction the right and bottom
                // lines would fall outside Bounds.
                g.DrawRectangle(bp, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width - 1, Bounds.Height - 1));
                bp.Dispose();
                bp = null;

                Rectangle sp = ResourcesManager.GetSkinPart(SkinParts.YellowGradient);
                // Inset by one pixel on every side so the gradient leaves the black outline
                // visible.
                Rectangle wp = new Rectangle(Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, Bounds.Height - 2);

                g.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), wp, sp, GraphicsUnit.Pixel);

                return;
            }

            // Nine-slice: the four corners keep the native size of their skin part and are not
            // DPI-scaled. The steps must run in this order, because the edge and centre rectangles
            // use the sizes of r, s, u and v. For example, with Bounds 200x40 and 5x5 corners,
            // each side edge is 30 high, the top and bottom edges are 190 wide, and the centre is
            // 190x30.
            Rectangle p = ResourcesManager.GetSkinPart(SkinParts.TopLeftMinimized);
            Rectangle r = new Rectangle(Bounds.X, Bounds.Y, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomLeftMinimized);
            Rectangle s = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height - p.Height, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), s, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterLeftMinimized);
            // The left edge starts below the top-left corner and is stretched to fill exactly the
            // height the two left corners leave free.
            Rectangle t = new Rectangle(Bounds.X, r.Bottom, p.Width, Bounds.Height - r.Height - s.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), t, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.TopRightMinimized);
            Rectangle u = new Rectangle(Bounds.X + Bounds.Width - p.Width, Bounds.Y, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), u, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomRightMinimized);
            Rectangle v = new Rectangle(Bounds.X + Bounds.Width - p.Width, Bounds.Y + Bounds.Height - p.Height, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), v, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterRightMinimized);
            Rectangle w = new Rectangle(Bounds.X + Bounds.Width - p.Width, u.Bottom, p.Width, Bounds.Height - u.Height - v.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), w, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.TopCenterMinimized);
            // The top edge runs from the right side of the top-left corner to the top-right corner
            // and keeps the native height of its part.
            Rectangle x = new Rectangle(r.Right, Bounds.Y, Bounds.Width - r.Width - u.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), x, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomCenterMinimized);
            Rectangle y = new Rectangle(s.Right, Bounds.Y + Bounds.Height - p.Height, Bounds.Width - s.Width - v.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), y, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterCenterMinimized);
            // The centre is placed below the top edge and right of the left edge, and takes the
            // space that all eight surrounding pieces leave free.
            Rectangle z = new Rectangle(t.Right, x.Bottom, Bounds.Width - t.Width - w.Width, Bounds.Height - x.Height - y.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), z, p, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Same nine-slice idea as the minimized background, but each column has four pieces: a
        /// corner, a middle piece at native height (CenterLeft, CenterCenter or CenterRight), a
        /// Center2 piece stretched to fill, and a bottom corner. Here the yellow variant is drawn
        /// over the finished skin, not in place of it.
        /// </summary>
        internal static void DrawMaximizedPaneBackground(Rectangle Bounds, Graphics g, Skins Skin, bool Yellow)
        {
            Rectangle p = ResourcesManager.GetSkinPart(SkinParts.TopLeft);
            Rectangle r = new Rectangle(Bounds.X, Bounds.Y, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomLeft);
            Rectangle s = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height - p.Height, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), s, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterLeft);
            Rectangle t = new Rectangle(Bounds.X, r.Bottom, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), t, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.Center2Left);
            // Center2Left takes whatever height the top corner, the bottom corner and the
            // native-height CenterLeft piece leave free.
            Rectangle u = new Rectangle(Bounds.X, t.Bottom, p.Width, Bounds.Height - r.Height - s.Height - t.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), u, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.TopRight);
            Rectangle v = new Rectangle(Bounds.X + Bounds.Width - p.Width, Bounds.Y, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), v, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomRight);
            Rectangle w = new Rectangle(Bounds.X + Bounds.Width - p.Width, Bounds.Y + Bounds.Height - p.Height, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), w, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterRight);
            Rectangle x = new Rectangle(Bounds.X + Bounds.Width - p.Width, v.Bottom, p.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), x, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.Center2Right);
            Rectangle y = new Rectangle(Bounds.X + Bounds.Width - p.Width, x.Bottom, p.Width, Bounds.Height - v.Height - w.Height - x.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), y, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.TopCenter);
            Rectangle z = new Rectangle(r.Right, Bounds.Y, Bounds.Width - r.Width - v.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), z, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.BottomCenter);
            Rectangle aa = new Rectangle(s.Right, Bounds.Y + Bounds.Height - p.Height, Bounds.Width - s.Width - w.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), aa, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.CenterCenter);
            // CenterCenter keeps its native height as a band under the top edge. Center2Center
            // below it stretches over the rest of the interior.
            Rectangle ab = new Rectangle(u.Right, z.Bottom, Bounds.Width - u.Width - y.Width, p.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), ab, p, GraphicsUnit.Pixel);

            p = ResourcesManager.GetSkinPart(SkinParts.Center2Center);
            Rectangle ac = new Rectangle(u.Right, ab.Bottom, Bounds.Width - u.Width - y.Width, Bounds.Height - z.Height - aa.Height - ab.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), ac, p, GraphicsUnit.Pixel);

            // The yellow overlay is painted after the skin so it covers it: a black outline, a
            // gradient header strip, and (except for NewYear) a solid frame on the left, bottom
            // and right. The interior is left uncovered so the skin centre still shows.
            if (Yellow)
            {
                Pen bp = new Pen(Color.Black);
                g.DrawRectangle(bp, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width - 1, Bounds.Height - 1));
                bp.Dispose();
                bp = null;

                p = ResourcesManager.GetSkinPart(SkinParts.YellowGradient);
                // The header strip is 32 logical pixels tall including the outline, so the
                // gradient itself is two pixels shorter: 30 at 96 DPI, 46 at 144 DPI.
                Rectangle wp = new Rectangle(Bounds.X + 1, Bounds.Y + 1, Bounds.Width - 2, GetSizeFromDpiInt(g, 32) - 2);
                g.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), wp, p, GraphicsUnit.Pixel);

                // The NewYear edition keeps the skin's own sides and bottom under the yellow
                // header, so no frame bands are drawn.
                if (Edition == Editions.NewYear)
                    return;

                // DV is the width of each frame band: 11 logical pixels minus 2, which is 9 at 96
                // DPI.
                int DV = GetSizeFromDpiInt(g, 11) - 2;
                SolidBrush bg = new SolidBrush(Color.FromArgb(255, 207, 30));
                // For Bounds at Y=0 with height 300 at 96 DPI, the header ends at y=31. The left
                // band then runs 268 pixels, up to y=298, so it stops just above the outline row
                // at y=299. The bottom band covers y=290 to 298 and overlaps the ends of the side
                // bands.
                g.FillRectangle(bg, new Rectangle(Bounds.X + 1, wp.Bottom, DV, Bounds.Height - wp.Height - 2));
                g.FillRectangle(bg, new Rectangle(Bounds.X + 1, Bounds.Bottom - DV - 1, Bounds.Width - 2, DV));
                g.FillRectangle(bg, new Rectangle(Bounds.Right - DV - 1, wp.Bottom, DV, Bounds.Height - wp.Height - 2));
            }
        }

        /// <summary>
        /// Draws the pane's "Close" button.
        /// </summary>
        internal static Rectangle DrawCloseButton(Rectangle Bounds, Graphics g, Skins Skin, bool IsMouseDown, bool IsMouseOver, bool Yellow)
        {
            // Chooses the normal, hover or pressed image. Pressed is checked first, so it wins
            // when the mouse is both over the button and down.
            Rectangle p;
            if (Yellow)
            {
                p = ResourcesManager.GetSkinPart(SkinParts.CloseButtonYellow);

                if (IsMouseDown)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.CloseButtonClickedYellow);
                }
                else if (IsMouseOver)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.CloseButtonOverYellow);
                }
            }
            else
            {
                p = ResourcesManager.GetSkinPart(SkinParts.CloseButton);

                if (IsMouseDown)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.CloseButtonClicked);
                }
                else if (IsMouseOver)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.CloseButtonOver);
                }
            }

            // Placed 6 logical pixels in from Bounds.X and centred vertically in Bounds after DPI
            // scaling. For example, a Bounds height of 32 and a 16-pixel part at 96 DPI give a top
            // offset of 8. Integer division drops the odd pixel.
            Rectangle r = new Rectangle(Bounds.X + GetSizeFromDpiInt(g, 6), Bounds.Y + Convert.ToInt32((Bounds.Height - GetSizeFromDpiInt(g, p.Height)) / 2), GetSizeFromDpiInt(g, p.Width), GetSizeFromDpiInt(g, p.Height));
            if (Yellow)
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), r, p, GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);
            }
            // The drawn rectangle is returned so the caller can pass it to DrawMinMaxButton, which
            // centres its button using this rectangle's height.
            return r;
        }

        /// <summary>
        /// Draws the pane's "Min"/"Max" button.
        /// </summary>
        internal static Rectangle DrawMinMaxButton(Rectangle Bounds, Rectangle CloseButtonRectangle, Graphics g, Skins Skin, bool IsMouseDown, bool IsMouseOver, bool Minimized, bool Yellow)
        {
            Rectangle p;
            // When the pane is minimized the maximize images are used, and the minimize images
            // otherwise. As with the close button, the pressed image takes priority over the hover
            // image.
            if (Minimized)
            {
                if (Yellow)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButtonYellow);

                    if (IsMouseDown)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButtonClickedYellow);
                    }
                    else if (IsMouseOver)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButtonOverYellow);
                    }
                }
                else
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButton);

                    if (IsMouseDown)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButtonClicked);
                    }
                    else if (IsMouseOver)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MaximizeButtonOver);
                    }
                }
            }
            else
            {
                if (Yellow)
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButtonYellow);

                    if (IsMouseDown)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButtonClickedYellow);
                    }
                    else if (IsMouseOver)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButtonOverYellow);
                    }
                }
                else
                {
                    p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButton);

                    if (IsMouseDown)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButtonClicked);
                    }
                    else if (IsMouseOver)
                    {
                        p = ResourcesManager.GetSkinPart(SkinParts.MinimizeButtonOver);
                    }
                }
            }

            // Placed 10 logical pixels from Bounds.X. The vertical centring uses the close
            // button's height but starts from this button's own Bounds.Y, so both buttons line up
            // only if DrawCloseButton was drawn first and the two Bounds share the same Y. For
            // example, a close rectangle 16 high and a 12-pixel part give an offset of 2.
            Rectangle r = new Rectangle(Bounds.X + GetSizeFromDpiInt(g, 10), Bounds.Y + Convert.ToInt32((CloseButtonRectangle.Height - GetSizeFromDpiInt(g, p.Height)) / 2), GetSizeFromDpiInt(g, p.Width), GetSizeFromDpiInt(g, p.Height));
            if (Yellow)
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), r, p, GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);
            }
            return r;
        }

        /// <summary>
        /// Draws the pane's caption.
        /// </summary>
        internal static Rectangle DrawPaneCaption(Rectangle IconRectangle, Rectangle CaptionTextRectangle, Graphics g, Skins Skin, bool Yellow)
        {
            Rectangle p;
            if (Yellow)
            {
                p = ResourcesManager.GetSkinPart(SkinParts.IconImageYellow);
            }
            else
            {
                p = ResourcesManager.GetSkinPart(SkinParts.IconImage);
            }
            // The icon is centred in IconRectangle after DPI scaling and then moved one more pixel
            // to the right.
            Rectangle r = new Rectangle(IconRectangle.X + Convert.ToInt32((IconRectangle.Width - GetSizeFromDpiInt(g, p.Width)) / 2) + 1, IconRectangle.Y + Convert.ToInt32((IconRectangle.Height - GetSizeFromDpiInt(g, p.Height)) / 2), GetSizeFromDpiInt(g, p.Width), GetSizeFromDpiInt(g, p.Height));

            if (Yellow)
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skins.Yellow), r, p, GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);
            }

            // The caption font is created for this call and disposed at the end. The text hint set
            // here stays on the Graphics for later drawing that shares it.
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            Font f = new Font("Segoe UI", 10F, FontStyle.Bold);

            // bc is the main text colour and hc is the offset copy drawn behind it. The default is
            // white text with a black copy, and NewYear changes the copy to a dark blue-grey.
            // Yellow then overrides both: NewYear gets white with a dark red copy, and other
            // editions get near-black text with a light yellow copy.
            Color bc = Color.White;
            Color hc = Color.Black;

            if (Edition == Editions.NewYear)
            {
                bc = Color.White;
                hc = Color.FromArgb(66, 87, 108);
            }

            if (Yellow)
            {
                if (Edition == Editions.NewYear)
                {
                    bc = Color.White;
                    hc = Color.FromArgb(106, 34, 9);
                }
                else
                {
                    bc = Color.FromArgb(26, 26, 26);
                    hc = Color.FromArgb(254, 222, 142);
                }
            }
            SolidBrush bb = new SolidBrush(bc);
            SolidBrush hb = new SolidBrush(hc);
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Near;

            // dh moves the background copy one pixel up, or one pixel down for the yellow
            // non-NewYear scheme, where the dark text sits on a light copy.
            int dh = -1;
            if ((Yellow) && (Edition != Editions.NewYear))
            {
                dh = 1;
            }
            // The offset copy is drawn first and the main colour last, so where the two overlap
            // the main colour wins and only a one-pixel fringe of the copy shows.
            g.DrawString("Important Mail Alert", f, hb, new Rectangle(CaptionTextRectangle.X, CaptionTextRectangle.Y + dh, CaptionTextRectangle.Width, CaptionTextRectangle.Height), sf);
            g.DrawString("Important Mail Alert", f, bb, new Rectangle(CaptionTextRectangle.X, CaptionTextRectangle.Y, CaptionTextRectangle.Width, CaptionTextRectangle.Height), sf);

            if (bb != null) { bb.Dispose(); }
            if (hb != null) { hb.Dispose(); }

            if (f != null) { f.Dispose(); }
            f = null;

            if (sf != null) { sf.Dispose(); }
            sf = null;

            // Returns the icon rectangle, not the text rectangle.
            return r;
        }

        /// <summary>
        /// Draws the pane's "Home Page" link.
        /// </summary>
        internal static void DrawCaptionLink(Rectangle Bounds, Graphics g, Skins Skin, bool IsMouseOver, string LinkStr, Font LinksFont, Font LinksOverFont, bool Yellow)
        {
            // Uses the same colour choice and one-pixel offset copy as DrawPaneCaption, so the
            // link matches the caption in every skin and edition.
            Color bc = Color.White;
            Color hc = Color.Black;

            if (Edition == Editions.NewYear)
            {
                bc = Color.White;
                hc = Color.FromArgb(66, 87, 108);
            }

            if (Yellow)
            {
                if (Edition == Editions.NewYear)
                {
                    bc = Color.White;
                    hc = Color.FromArgb(106, 34, 9);
                }
                else
                {
                    bc = Color.FromArgb(26, 26, 26);
                    hc = Color.FromArgb(254, 222, 142);
                }
            }

            SolidBrush bb = new SolidBrush(bc);
            SolidBrush hb = new SolidBrush(hc);

            int dh = -1;
            if ((Yellow) && (Edition != Editions.NewYear))
            {
                dh = 1;
            }
            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;

            // The hover state only changes the font; the colours stay the same. Both fonts belong
            // to the caller and are never disposed here, only the brushes and the format created
            // in this method.
            if (IsMouseOver)
            {
                g.DrawString(LinkStr, LinksOverFont, hb, new Rectangle(Bounds.X, Bounds.Y + dh, Bounds.Width, Bounds.Height), sf);
                g.DrawString(LinkStr, LinksOverFont, bb, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height), sf);
            }
            else
            {
                g.DrawString(LinkStr, LinksFont, hb, new Rectangle(Bounds.X, Bounds.Y + dh, Bounds.Width, Bounds.Height), sf);
                g.DrawString(LinkStr, LinksFont, bb, new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height), sf);
            }

            if (bb != null) { bb.Dispose(); }
            if (hb != null) { hb.Dispose(); }

            if (sf != null) { sf.Dispose(); }
            sf = null;
        }

        /// <summary>
        /// On the Rules page a strip 51 logical pixels tall along the bottom is filled first with
        /// the stretched BottomTabBg part. Bounds is then shrunk by that strip plus one pixel, so
        /// the nine-slice frame sits above it with a one-pixel gap. DrawNoString makes the same
        /// reduction and must be kept in step with this one.
        /// </summary>
        internal static void DrawTabBackground(Rectangle Bounds, Graphics g, Skins Skin, TabPages ActivePage)
        {
            if (ActivePage == TabPages.Rules)
            {
                Rectangle p = ResourcesManager.GetSkinPart(SkinParts.BottomTabBg);
                Rectangle r = new Rectangle(Bounds.X, Bounds.Bottom - GetSizeFromDpiInt(g, Consts.TabRulesAddPaneHeight), Bounds.Width, GetSizeFromDpiInt(g, Consts.TabRulesAddPaneHeight));
                g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, p, GraphicsUnit.Pixel);

                Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height - r.Height - 1);
            }

            // Nine-slice over the remaining area, in the same order and with the same dependencies
            // as the pane backgrounds.
            Rectangle q = ResourcesManager.GetSkinPart(SkinParts.TopLeftTabBg);
            Rectangle s = new Rectangle(Bounds.X, Bounds.Y, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), s, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomLeftTabBg);
            Rectangle t = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height - q.Height, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), t, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterLeftTabBg);
            Rectangle u = new Rectangle(Bounds.X, s.Bottom, q.Width, Bounds.Height - s.Height - t.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), u, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.TopRightTabBg);
            Rectangle v = new Rectangle(Bounds.X + Bounds.Width - q.Width, Bounds.Y, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), v, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomRightTabBg);
            Rectangle w = new Rectangle(Bounds.X + Bounds.Width - q.Width, Bounds.Y + Bounds.Height - q.Height, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), w, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterRightTabBg);
            Rectangle x = new Rectangle(Bounds.X + Bounds.Width - q.Width, v.Bottom, q.Width, Bounds.Height - v.Height - w.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), x, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.TopCenterTabBg);
            Rectangle y = new Rectangle(s.Right, Bounds.Y, Bounds.Width - s.Width - v.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), y, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomCenterTabBg);
            Rectangle z = new Rectangle(t.Right, Bounds.Y + Bounds.Height - q.Height, Bounds.Width - t.Width - w.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), z, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterCenterTabBg);
            Rectangle aa = new Rectangle(u.Right, y.Bottom, Bounds.Width - u.Width - x.Width, Bounds.Height - y.Height - z.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), aa, q, GraphicsUnit.Pixel);
        }

        internal static void DrawTab(Rectangle Bounds, string Caption, Graphics g, Skins Skin, bool Active)
        {
            // p keeps the original bounds so the caption stays centred in the tab's nominal area
            // even when the active tab is drawn taller.
            Rectangle p = Bounds;
            if (Active)
            {
                // An active tab is drawn 10 logical pixels taller at the bottom. Its skin corners
                // still use native size.
                Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height + GetSizeFromDpiInt(g, Consts.TabHeightPlusActive));
            }

            Rectangle q = ResourcesManager.GetSkinPart(SkinParts.TopLeftTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.TopLeftTabActive);
            }
            Rectangle r = new Rectangle(Bounds.X, Bounds.Y, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), r, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomLeftTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.BottomLeftTabActive);
            }
            Rectangle s = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height - q.Height, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), s, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterLeftTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.CenterLeftTabActive);
            }
            Rectangle t = new Rectangle(Bounds.X, r.Bottom, q.Width, Bounds.Height - r.Height - s.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), t, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.TopRightTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.TopRightTabActive);
            }
            Rectangle u = new Rectangle(Bounds.X + Bounds.Width - q.Width, Bounds.Y, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), u, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomRightTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.BottomRightTabActive);
            }
            Rectangle v = new Rectangle(Bounds.X + Bounds.Width - q.Width, Bounds.Y + Bounds.Height - q.Height, q.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), v, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterRightTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.CenterRightTabActive);
            }
            Rectangle w = new Rectangle(Bounds.X + Bounds.Width - q.Width, u.Bottom, q.Width, Bounds.Height - u.Height - v.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), w, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.TopCenterTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.TopCenterTabActive);
            }
            Rectangle x = new Rectangle(r.Right, Bounds.Y, Bounds.Width - r.Width - u.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), x, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.BottomCenterTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.BottomCenterTabActive);
            }
            Rectangle y = new Rectangle(s.Right, Bounds.Y + Bounds.Height - q.Height, Bounds.Width - s.Width - v.Width, q.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), y, q, GraphicsUnit.Pixel);

            q = ResourcesManager.GetSkinPart(SkinParts.CenterCenterTab);
            if (Active)
            {
                q = ResourcesManager.GetSkinPart(SkinParts.CenterCenterTabActive);
            }
            Rectangle z = new Rectangle(t.Right, x.Bottom, Bounds.Width - t.Width - w.Width, Bounds.Height - x.Height - y.Height);
            g.DrawImage(ResourcesManager.GetSkinBmp(Skin), z, q, GraphicsUnit.Pixel);

            // Inactive tabs get white text over a blue-grey copy, which turns brown for Halloween.
            // An active tab uses black text over a white copy, whatever the edition.
            Color bc = Color.White;
            Color hc = Color.FromArgb(75, 103, 133);
            if (Edition == Editions.Halloween)
            {
                hc = Color.FromArgb(90, 48, 1);
            }

            if (Active)
            {
                bc = Color.Black;
                hc = Color.White;
            }

            Font f = new Font("Segoe UI", 9F, FontStyle.Bold);
            SolidBrush bb = new SolidBrush(bc);
            SolidBrush hb = new SolidBrush(hc);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;

            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // The copy is always drawn one pixel above the caption. Unlike the caption and link,
            // there is no yellow variant here.
            g.DrawString(Caption, f, hb, new Rectangle(p.X, p.Y - 1, p.Width, p.Height), sf);
            g.DrawString(Caption, f, bb, p, sf);

            if (bb != null) { bb.Dispose(); }
            if (hb != null) { hb.Dispose(); }

            if (f != null) { f.Dispose(); }
            f = null;

            if (sf != null) { sf.Dispose(); }
            sf = null;
        }

        /// <summary>
        /// Draws the empty-state hint only when the list on the active page is empty. Each flag is
        /// checked only against its own page, so NoRules has no effect while Alerts is shown.
        /// </summary>
        internal static void DrawNoString(Rectangle Bounds, Graphics g, Skins Skin, TabPages ActivePage, bool NoRules, bool NoAlerts)
        {
            if ((!NoAlerts) && (ActivePage == TabPages.Alerts))
            {
                return;
            }
            if ((!NoRules) && (ActivePage == TabPages.Rules))
            {
                return;
            }

            Color bc = Color.Black;

            SolidBrush bb = new SolidBrush(bc);

            StringFormat sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Center;
            // The text is wrapped inside Bounds and ends with an ellipsis if it still does not
            // fit.
            sf.Trimming = StringTrimming.EllipsisCharacter;

            Font f = new Font("Segoe UI", 9F, FontStyle.Regular);

            // If ActivePage is neither Rules nor Alerts, str stays empty and the call only creates
            // and disposes its drawing objects.
            string str = "";
            if ((NoRules) && (ActivePage == TabPages.Rules))
            {
                str = "To add a rule, enter the alert text into the field below and click the Add rule button.";
            }
            else if ((NoAlerts) && (ActivePage == TabPages.Alerts))
            {
                str = "There are no alerts.";
            }

            if (ActivePage == TabPages.Rules)
            {
                // Removes the same bottom strip (51 logical pixels plus one) that
                // DrawTabBackground reserves on the Rules page, so the hint is centred in the
                // framed area above it.
                Rectangle p = new Rectangle(Bounds.X, Bounds.Bottom - GetSizeFromDpiInt(g, Consts.TabRulesAddPaneHeight), Bounds.Width, GetSizeFromDpiInt(g, Consts.TabRulesAddPaneHeight));
                Bounds = new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height - p.Height - 1);
            }

            g.DrawString(str, f, bb, Bounds, sf);

            if (bb != null) { bb.Dispose(); }

            if (f != null) { f.Dispose(); }
            f = null;

            if (sf != null) { sf.Dispose(); }
            sf = null;
        }

        internal static Rectangle DrawEditionImage(Rectangle Bounds, Graphics g, Skins Skin, bool Yellow, bool Minimized)
        {
            // Chooses the name of an embedded image: the Halloween header by default, the NewYear
            // large image for NewYear, and a per-edition minimize image when the pane is
            // minimized. Any other edition falls back to the Halloween header.
            string iname = "halloween.h-header-black.png";
            if (Edition == Editions.NewYear)
            {
                iname = "newyear.img_big.png";
            }
            if (Minimized)
            {
                if (Edition == Editions.Halloween)
                {
                    iname = "halloween.h-minimize.png";
                }
                else if (Edition == Editions.NewYear)
                {
                    iname = "newyear.img_minimize.png";
                }
            }

            Assembly a = Assembly.GetExecutingAssembly();
            // The image is loaded from the assembly's manifest resources on every call and
            // disposed once it has been drawn.
            Stream s = a.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources." + iname);
            Bitmap p = new Bitmap(s);
            p.MakeTransparent();
            // Aligned to the top-right, one pixel in from the right and top edges of Bounds, and
            // scaled for DPI from the bitmap's pixel size.
            Rectangle t = new Rectangle(Bounds.Right - GetSizeFromDpiInt(g, p.Width) - 1, Bounds.Y + 1, GetSizeFromDpiInt(g, p.Width), GetSizeFromDpiInt(g, p.Height));

            g.DrawImage(p, t);
            if (p != null)
            {
                p.Dispose();
            }
            p = null;

            // The drawn rectangle is returned so DrawEditionLight can decide whether to draw its
            // glow.
            return t;
        }

        /// <summary>
        /// Returns without drawing when no edition image rectangle was supplied.
        /// </summary>
        internal static void DrawEditionLight(Rectangle Bounds, Graphics g, Skins Skin, bool Yellow, Rectangle EditionImageRectangle)
        {
            if (EditionImageRectangle.IsEmpty)
            {
                return;
            }

            // EditionImageRectangle is a struct passed by value, so moving it here never changes
            // the caller's copy. It is moved right by 125 logical pixels, or by 15 for the yellow
            // skin.
            if (!Yellow)
            {
                EditionImageRectangle.X += GetSizeFromDpiInt(g, Consts.HalloweenImageOffset);
            }
            else
            {
                EditionImageRectangle.X += GetSizeFromDpiInt(g, Consts.HalloweenImageYellowOffset);
            }

            // The glow is drawn only if the moved rectangle contains the top-right point of
            // Bounds. Contains includes the left edge and excludes the right edge. For example, an
            // image spanning X 300 to 499 moves to 425 to 624, so a Bounds.Right of 500 lies
            // inside it and the glow is drawn.
            if (!EditionImageRectangle.Contains(new Point(Bounds.Right, Bounds.Y + 1)))
            {
                return;
            }

            // Chooses the glow image: the Halloween text shadow by default and the blue light for
            // NewYear. With the yellow skin these become the Halloween text light and the red
            // light, and any other edition keeps the default.
            string iname = "halloween.text-shadow.png";
            if (Edition == Editions.NewYear)
            {
                iname = "newyear.light-blue.png";
            }
            if (Yellow)
            {
                if (Edition == Editions.Halloween)
                {
                    iname = "halloween.text-light.png";
                }
                else if (Edition == Editions.NewYear)
                {
                    iname = "newyear.light-red.png";
                }
            }

            Assembly a = Assembly.GetExecutingAssembly();
            Stream s = a.GetManifestResourceStream("AddinExpress.AddIns.olImportantMail.resources." + iname);
            Bitmap p = new Bitmap(s);
            p.MakeTransparent();
            int DX = GetSizeFromDpiInt(g, p.Width);
            int DY = GetSizeFromDpiInt(g, p.Height);
            // The glow is centred in Bounds at its DPI-scaled size. Integer division drops the odd
            // pixel, so it can sit half a pixel toward the top-left.
            Rectangle t = new Rectangle(Bounds.X + Convert.ToInt32((Bounds.Width - DX) / 2), Bounds.Y + Convert.ToInt32((Bounds.Height - DY) / 2), DX, DY);

            g.DrawImage(p, t);
            if (p != null)
            {
                p.Dispose();
            }
            p = null;
        }
    }
}
