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
    public enum DefaultBoolean { True, False, Default }
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public enum ToolTipLocation { Default, BottomCenter, BottomLeft, BottomRight, TopCenter }
    public enum ToolTipType { Default, Standard, SuperTip }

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
        public Brush GetForeBrush(Drawing.GraphicsCache cache) { return new SolidBrush(ForeColor); }

        public StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.LineAlignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisCharacter;
            return format;
        }

        public void DrawBackground(Drawing.GraphicsCache cache, Rectangle bounds)
        {
            using (Brush brush = new SolidBrush(BackColor))
                cache.Graphics.FillRectangle(brush, bounds);
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds)
        {
            DrawString(cache, text, bounds, GetStringFormat());
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat format)
        {
            using (Brush brush = GetForeBrush(cache))
                DrawString(cache, text, bounds, GetFont(), brush, format);
        }

        public void DrawString(Drawing.GraphicsCache cache, string text, Rectangle bounds, Font font, Brush brush, StringFormat format)
        {
            cache.Graphics.DrawString(text, font, brush, bounds, format);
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
    }

    public class ToolTipController : Component
    {
        public ToolTipController(IContainer container) { container.Add(this); }
        public int ReshowDelay { get; set; }
        public ToolTipType ToolTipType { get; set; }
        public void ShowHint(string toolTip, string title, ToolTipLocation location, Point screenPoint) { }
        public void HideHint() { }
    }
}

namespace DevExpress.Utils.Drawing
{
    public enum ObjectState { Normal, Hot, Pressed, Disabled }

    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; private set; }

        public SizeF CalcTextSize(string text, Font font, StringFormat format, int maxWidth)
        {
            return Graphics.MeasureString(text, font, maxWidth, format);
        }
    }

    public class ObjectInfoArgs
    {
        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }
        public GraphicsCache Cache { get; set; }
    }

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

    public class SkinCheckObjectPainter
    {
        public SkinCheckObjectPainter(LookAndFeel.UserLookAndFeel provider) { Provider = provider; }
        public object Provider { get; private set; }
        public Rectangle CalcObjectBounds(ObjectInfoArgs args) { return args.Bounds; }

        public void DrawObject(ObjectInfoArgs args)
        {
            CheckObjectInfoArgs check = args as CheckObjectInfoArgs;
            ButtonState state = check != null && check.CheckState == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
            ControlPaint.DrawCheckBox(args.Graphics, args.Bounds, state | ButtonState.Flat);
        }
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
        private static readonly SkinManager defaultManager = new SkinManager();
        public static SkinManager Default { get { return defaultManager; } }

        public bool RegisterAssembly(Assembly assembly) { return true; }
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
            set { skinName = value; StyleChanged?.Invoke(this, EventArgs.Empty); }
        }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        public event EventHandler StyleChanged;

        public void SetSkinStyle(string skinName) { SkinName = skinName; }
        public void Assign(UserLookAndFeel source) { SkinName = source.SkinName; }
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
