/*
 * Stand-in for the UI control suite's shared types (namespaces DevExpress.Utils,
 * DevExpress.Utils.Drawing, DevExpress.Skins, DevExpress.LookAndFeel, DevExpress.Accessibility):
 * appearances, tooltips, skins and look-and-feel, each built on Windows Forms and System.Drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>
    /// Only False exists in this stub, unlike DevExpress, where DefaultBoolean also has True and
    /// Default.
    /// </summary>
    public enum DefaultBoolean { False }
    public enum Trimming { Default, EllipsisCharacter }
    public enum ToolTipLocation { BottomCenter }
    public enum ToolTipType { SuperTip }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public Trimming Trimming { get; set; }
    }

    public class AppearanceObject
    {
        private static AppearanceObject controlAppearance;

        public static AppearanceObject ControlAppearance
        {
            get { return controlAppearance ?? (controlAppearance = new AppearanceObject()); }
        }

        public Color BackColor { get; set; } = SystemColors.Window;
        public Color BackColor2 { get; set; } = Color.Empty;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public Color BorderColor { get; set; } = Color.Empty;
        public Font Font { get; set; } = Control.DefaultFont;
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Font GetFont() { return Font; }
        public Brush GetForeBrush(Drawing.GraphicsCache cache) { return cache.GetSolidBrush(ForeColor); }

        public StringFormat GetStringFormat()
        {
            // This stub returns the same no-wrap, vertically centred, ellipsis-trimmed format
            // whatever TextOptions holds, unlike DevExpress, which builds the format from the
            // appearance's TextOptions.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }

        public void DrawBackground(Drawing.GraphicsCache cache, Rectangle bounds)
        {
            // This stub fills with BackColor alone and ignores BackColor2; DevExpress paints a
            // gradient from BackColor to BackColor2 when the second colour is set.
            cache.Graphics.FillRectangle(cache.GetSolidBrush(BackColor), bounds);
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            DrawString(cache, text, bounds, GetStringFormat());
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat format)
        {
            DrawString(cache, text, bounds, GetFont(), GetForeBrush(cache), format);
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, Brush brush, StringFormat format)
        {
            cache.Graphics.DrawString(text, font, brush, bounds, format);
        }

        /// <summary>Gives a control the colours and font this appearance sets (Options.Use*).</summary>
        internal void ApplyTo(Control control)
        {
            if (Options.UseBackColor)
                control.BackColor = BackColor;
            if (Options.UseForeColor)
                control.ForeColor = ForeColor;
            if (Options.UseFont)
                control.Font = Font;
        }

        internal void ApplyTo(AppearanceObject target)
        {
            if (Options.UseBackColor)
                target.BackColor = BackColor;
            if (Options.UseForeColor)
                target.ForeColor = ForeColor;
            if (Options.UseFont)
                target.Font = Font;
        }

        internal AppearanceObject Copy()
        {
            return new AppearanceObject { BackColor = BackColor, ForeColor = ForeColor, Font = Font };
        }
    }

    public class ToolTipItemBase
    {
        public string Text { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItemBase
    {
    }

    public class ToolTipItem : ToolTipItemBase
    {
        public int LeftIndent { get; set; }
    }

    public class SuperToolTip
    {
        public List<ToolTipItemBase> Items { get; } = new List<ToolTipItemBase>();

        internal void Show(Point screenPoint)
        {
            string title = null, text = null;
            int indent = 0;
            foreach (ToolTipItemBase item in Items)
            {
                if (item is ToolTipTitleItem)
                    title = item.Text;
                else
                {
                    text = text == null ? item.Text : text + Environment.NewLine + item.Text;
                    indent = ((ToolTipItem)item).LeftIndent;
                }
            }
            HintWindow.ShowHint(title, text, indent, screenPoint);
        }

        /// <summary>Shows the control's current SuperTip while the mouse rests on it.</summary>
        internal static void ShowOnHover(Control control, Func<SuperToolTip> superTip)
        {
            control.MouseHover += delegate
            {
                if (superTip() != null)
                    superTip().Show(Control.MousePosition);
            };
            control.MouseLeave += delegate
            {
                if (superTip() != null)
                    HintWindow.HideHint();
            };
        }
    }

    public class ToolTipController : Component
    {
        public ToolTipController(IContainer container) { container.Add(this); }
        public int ReshowDelay { get; set; }
        public ToolTipType ToolTipType { get; set; }

        public void ShowHint(string toolTip, string title, ToolTipLocation location, Point screenPoint)
        {
            // In this stub the location argument, ReshowDelay and ToolTipType have no effect, and
            // the hint always appears centred just below the point; DevExpress places the hint
            // according to the ToolTipLocation it is given.
            HintWindow.ShowHint(title, toolTip, 0, screenPoint);
        }

        public void HideHint() { HintWindow.HideHint(); }
    }

    /// <summary>The one hint window: a bold title over the text, shown centred below a screen point.</summary>
    internal class HintWindow : Form
    {
        private static HintWindow instance;
        private string title, text;
        private int indent;

        private HintWindow()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
        }

        protected override bool ShowWithoutActivation { get { return true; } }

        internal static void ShowHint(string title, string text, int indent, Point screenPoint)
        {
            if (instance == null || instance.IsDisposed)
                instance = new HintWindow();
            instance.title = title;
            instance.text = text;
            instance.indent = indent;
            using (Font bold = new Font(instance.Font, FontStyle.Bold))
            {
                Size titleSize = TextRenderer.MeasureText(title ?? "", bold);
                Size textSize = TextRenderer.MeasureText(text ?? "", instance.Font);
                Size size = new Size(Math.Max(titleSize.Width, textSize.Width + indent) + 12, (title != null ? titleSize.Height + 2 : 0) + (text != null ? textSize.Height : 0) + 10);
                instance.Bounds = new Rectangle(screenPoint.X - size.Width / 2, screenPoint.Y + 20, size.Width, size.Height);
            }
            if (!instance.Visible)
                instance.Show();
            instance.Invalidate();
        }

        internal static void HideHint()
        {
            if (instance != null && !instance.IsDisposed)
                instance.Hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            int y = 5;
            if (title != null)
            {
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    TextRenderer.DrawText(e.Graphics, title, bold, new Point(6, y), ForeColor);
                    y += TextRenderer.MeasureText(title, bold).Height + 2;
                }
            }
            if (text != null)
                TextRenderer.DrawText(e.Graphics, text, Font, new Point(6 + indent, y), ForeColor);
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal, Hot }

    /// <summary>A Graphics with the solid brushes drawn with it, freed together.</summary>
    public class GraphicsCache : IDisposable
    {
        private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; private set; }

        public SizeF CalcTextSize(string text, Font font, StringFormat format, int maxWidth)
        {
            return Graphics.MeasureString(text, font, maxWidth, format);
        }

        internal Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
                brushes[color] = brush = new SolidBrush(color);
            return brush;
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in brushes.Values)
                brush.Dispose();
            brushes.Clear();
        }
    }

    public class ObjectInfoArgs
    {
        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }
        public GraphicsCache Cache { get; set; }
    }

    /// <summary>A header's sort and filter glyphs; the headers here carry none.</summary>
    public class InnerElements
    {
        public void DrawObjects(ObjectInfoArgs args, GraphicsCache cache, Point offset) { }
    }

    public class HeaderObjectInfoArgs : ObjectInfoArgs
    {
        public Point TopLeft { get; set; }
        public InnerElements InnerElements { get; } = new InnerElements();
    }

    public class CheckObjectInfoArgs : ObjectInfoArgs
    {
        public CheckObjectInfoArgs(AppearanceObject appearance) { Appearance = appearance; }
        public AppearanceObject Appearance { get; private set; }
        public XtraEditors.Controls.CheckStyles CheckStyle { get; set; }
        public CheckState CheckState { get; set; }
        public ObjectState State { get; set; }
    }

    /// <summary>Draws a check box in the colours of its look-and-feel's skin.</summary>
    public class SkinCheckObjectPainter
    {
        public SkinCheckObjectPainter(LookAndFeel.UserLookAndFeel provider) { Provider = provider; }
        public object Provider { get; private set; }
        public Rectangle CalcObjectBounds(ObjectInfoArgs args) { return args.Bounds; }

        public void DrawObject(ObjectInfoArgs args)
        {
            CheckObjectInfoArgs check = (CheckObjectInfoArgs)args;
            Skins.Skin skin = ((LookAndFeel.UserLookAndFeel)Provider).ActiveSkin;
            Rectangle r = new Rectangle(args.Bounds.X, args.Bounds.Y, args.Bounds.Width - 1, args.Bounds.Height - 1);
            using (Brush back = new SolidBrush(check.State == ObjectState.Hot ? skin.BackColor : Color.White))
                args.Graphics.FillRectangle(back, r);
            using (Pen pen = new Pen(skin.BorderColor, check.State == ObjectState.Hot ? 2 : 1))
            {
                args.Graphics.DrawRectangle(pen, r);
                if (check.CheckState == CheckState.Checked)
                {
                    pen.Width = 2;
                    args.Graphics.DrawLines(pen, new[] { new Point(r.X + 2, r.Y + r.Height / 2), new Point(r.X + r.Width / 2 - 1, r.Bottom - 3), new Point(r.Right - 2, r.Y + 2) });
                }
            }
        }
    }
}

namespace DevExpress.Skins
{
    /// <summary>A skin as this stand-in draws it: three colours, from its name.</summary>
    public class Skin
    {
        internal Skin(string name)
        {
            // The colour family is the one the skin is named after (Blue, Black or Gray).
            bool black = name.Contains("Black");
            BackColor = black ? Color.FromArgb(70, 70, 70) : name.Contains("Gray") ? Color.FromArgb(215, 218, 224) : Color.FromArgb(214, 227, 242);
            ForeColor = black ? Color.White : Color.Black;
            BorderColor = black ? Color.FromArgb(30, 30, 30) : name.Contains("Gray") ? Color.FromArgb(120, 123, 130) : Color.FromArgb(101, 145, 191);
        }

        internal Color BackColor { get; private set; }
        internal Color ForeColor { get; private set; }
        internal Color BorderColor { get; private set; }
    }

    public class SkinManager
    {
        private static readonly SkinManager defaultManager = new SkinManager();
        public static SkinManager Default { get { return defaultManager; } }

        private readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        private SkinManager()
        {
            // This stub builds in only Blue and Black, and any other name that RegisterAssembly
            // has not added falls back to Blue in GetSkin; DevExpress ships many more skins.
            skins["Blue"] = new Skin("Blue");
            skins["Black"] = new Skin("Black");
        }

        /// <summary>
        /// Registers the skins the assembly's skin class describes: each public SkinInfo* property
        /// of it gives { name, prefix }.
        /// </summary>
        public bool RegisterAssembly(Assembly assembly)
        {
            bool found = false;
            foreach (Type type in assembly.GetExportedTypes())
            {
                object skinClass = null;
                foreach (PropertyInfo property in type.GetProperties())
                {
                    if (!property.Name.StartsWith("SkinInfo") || property.PropertyType != typeof(string[]))
                        continue;
                    string[] info = (string[])property.GetValue(skinClass ?? (skinClass = Activator.CreateInstance(type)), null);
                    lock (skins)
                        skins[info[0]] = new Skin(info[0]);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>The registered skin of that name, or the default skin (Blue).</summary>
        internal Skin GetSkin(string name)
        {
            Skin skin;
            lock (skins)
                return name != null && skins.TryGetValue(name, out skin) ? skin : skins["Blue"];
        }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        private string skinName;
        public string SkinName
        {
            get { return UseDefaultLookAndFeel && this != Default ? Default.SkinName : skinName; }
            set
            {
                if (skinName == value)
                    return;
                skinName = value;
                StyleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public event EventHandler StyleChanged;

        internal Skins.Skin ActiveSkin { get { return Skins.SkinManager.Default.GetSkin(SkinName); } }

        public void SetSkinStyle(string skinName) { SkinName = skinName; }
        public void Assign(UserLookAndFeel source) { SkinName = source.SkinName; }

        /// <summary>Keeps the control in this look-and-feel's skin colours, following the default one too.</summary>
        internal void Skin(Control control)
        {
            EventHandler apply = delegate
            {
                Skins.Skin skin = ActiveSkin;
                MethodInvoker set = delegate { control.BackColor = skin.BackColor; control.ForeColor = skin.ForeColor; };
                if (!control.InvokeRequired)
                    set();
                else if (control.IsHandleCreated)
                    control.BeginInvoke(set);
            };
            StyleChanged += apply;
            Default.StyleChanged += apply;
            control.Disposed += delegate { StyleChanged -= apply; Default.StyleChanged -= apply; };
            apply(this, EventArgs.Empty);
        }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel(IContainer container) { container.Add(this); }
        public UserLookAndFeel LookAndFeel { get { return UserLookAndFeel.Default; } }
    }
}

namespace DevExpress.Accessibility
{
    /// <summary>Named by a using line only.</summary>
    public static class AccessibilityNamespace
    {
    }
}
