/*
 * Stand-in for the UI control suite's bars and menus (namespace DevExpress.XtraBars): bar items,
 * standalone bars (a ToolStrip in their dock control) and popup menus (a ContextMenuStrip).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }
    public enum BarItemPaintStyle { Standard, CaptionGlyph }
    public enum BarLinkUserDefines { PaintStyle }
    public enum BarCanDockStyle { Standalone }
    public enum BarDockStyle { Standalone }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
    }

    public class BarItem : Component
    {
        public string Caption { get; set; }
        public string Description { get; set; }
        public Image Glyph { get; set; }
        public string Hint { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int ImageIndex { get; set; } = -1;
        public BarItemPaintStyle PaintStyle { get; set; }
        public BarItemVisibility Visibility { get; set; }
        public event ItemClickEventHandler ItemClick;

        public void PerformClick() { ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }

        internal bool Shown { get { return Visibility == BarItemVisibility.Always; } }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle) { Item = item; PaintStyle = paintStyle; }
        public BarItem Item { get; private set; }
        internal BarItemPaintStyle? PaintStyle { get; private set; }
    }

    public class LinksPersistInfoCollection : List<LinkPersistInfo>
    {
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        public string BarName { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public Point FloatLocation { get; set; }
        public LinksPersistInfoCollection LinksPersistInfo { get; } = new LinksPersistInfoCollection();
        public BarOptions OptionsBar { get; } = new BarOptions();
        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The manager's docks at the form's edges; no bar docks there, so they stay empty.</summary>
    public class BarDockControl : Control
    {
    }

    /// <summary>Shows its bar's links as buttons of a tool strip in the skin's colours: glyph (or caption), hint as tooltip.</summary>
    public class StandaloneBarDockControl : BarDockControl
    {
        private readonly ToolStrip strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, AutoSize = false, Padding = Padding.Empty, ShowItemToolTips = true, Renderer = new SkinRenderer() };
        private Bar bar;

        public StandaloneBarDockControl()
        {
            new LookAndFeel.UserLookAndFeel().Skin(this);
            Controls.Add(strip);
        }

        /// <summary>Paints the strip in the dock's back colour, without a border.</summary>
        private class SkinRenderer : ToolStripSystemRenderer
        {
            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                using (Brush brush = new SolidBrush(e.ToolStrip.Parent.BackColor))
                    e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.ToolStrip.Size));
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) { }
        }

        /// <summary>Filled again when first shown, so glyphs set after the manager's EndInit show too.</summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (bar != null)
                Fill(bar);
        }

        internal void Fill(Bar bar)
        {
            this.bar = bar;
            strip.Items.Clear();
            foreach (LinkPersistInfo link in bar.LinksPersistInfo)
            {
                BarItem item = link.Item;
                ToolStripButton button = new ToolStripButton(item.Caption, item.Glyph, delegate { item.PerformClick(); });
                BarItemPaintStyle style = link.PaintStyle ?? item.PaintStyle;
                button.DisplayStyle = style == BarItemPaintStyle.CaptionGlyph ? ToolStripItemDisplayStyle.ImageAndText : item.Glyph != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
                button.ToolTipText = item.Hint ?? item.Caption;
                button.Visible = item.Shown;
                strip.Items.Add(button);
            }
        }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container) { container.Add(this); }
        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public Control Form { get; set; }
        public ImageList Images { get; set; }
        public List<BarItem> Items { get; } = new List<BarItem>();
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public void BeginInit() { }

        /// <summary>Puts each standalone bar's links into its dock control.</summary>
        public void EndInit()
        {
            foreach (Bar bar in Bars)
            {
                if (bar.StandaloneBarDockControl != null)
                    bar.StandaloneBarDockControl.Fill(bar);
            }
        }
    }

    /// <summary>Shows the visible links as a context menu; images come from the manager's Images.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip menu;

        public PopupMenu(IContainer container) { container.Add(this); }
        public LinksPersistInfoCollection LinksPersistInfo { get; } = new LinksPersistInfoCollection();
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        public void ShowPopup(Point point)
        {
            if (menu == null)
                menu = new ContextMenuStrip();
            while (menu.Items.Count > 0)
                menu.Items[0].Dispose();
            ImageList images = Manager != null ? Manager.Images : null;
            foreach (LinkPersistInfo link in LinksPersistInfo)
            {
                BarItem item = link.Item;
                if (!item.Shown)
                    continue;
                Image image = images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count ? images.Images[item.ImageIndex] : item.Glyph;
                menu.Items.Add(new ToolStripMenuItem(item.Caption, image, delegate { item.PerformClick(); }) { Name = item.Name });
            }
            menu.Show(point);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && menu != null)
                menu.Dispose();
            base.Dispose(disposing);
        }
    }
}
