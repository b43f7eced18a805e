/*
 * Stand-in for the UI control suite's editors (namespaces DevExpress.XtraEditors,
 * DevExpress.XtraEditors.Controls, DevExpress.XtraEditors.Repository), each on the Windows Forms
 * control closest to it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple }
    public enum CheckStyles { Default }

    public class CheckedListBoxItem
    {
        public string Description { get; set; }
        public object Value { get; set; }
        public CheckState CheckState { get; set; }
        public override string ToString() { return Description ?? Convert.ToString(Value); }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; private set; }
        public CheckState State { get; private set; }
    }

    /// <summary>The items of a CheckedListBoxControl, kept in step with its list box.</summary>
    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        private readonly CheckedListBox owner;

        internal CheckedListBoxItemCollection(CheckedListBox owner) { this.owner = owner; }

        protected override void InsertItem(int index, CheckedListBoxItem item)
        {
            base.InsertItem(index, item);
            owner.Items.Insert(index, item);
            owner.SetItemCheckState(index, item.CheckState);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.Items.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.Items.Clear();
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public DefaultBoolean AllowNullInput { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public bool AutoHeight { get; set; }
        public Controls.BorderStyles BorderStyle { get; set; }
        public bool UseParentBackground { get; set; }
    }

    /// <summary>The items of a combo box's drop-down, kept in step with its ComboBox.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        private readonly ComboBox owner;

        internal ComboBoxItemCollection(ComboBox owner) { this.owner = owner; }

        public void AddRange(object[] items)
        {
            foreach (object item in items)
                Add(item);
        }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            owner.Items.Insert(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.Items.RemoveAt(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.Items.Clear();
        }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        internal RepositoryItemComboBox(ComboBox owner) { Items = new ComboBoxItemCollection(owner); }
        public ComboBoxItemCollection Items { get; private set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Maximum { get; set; } = 100;
        public bool ShowTitle { get; set; }
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
    }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, Horizontal, Vertical }

    public class XtraForm : Form
    {
        public XtraForm() { LookAndFeel.Skin(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraUserControl : UserControl
    {
    }

    public class XtraScrollableControl : Panel
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnCreateControl()
        {
            Appearance.ApplyTo(this);
            base.OnCreateControl();
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public PanelControl() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new Controls.BorderStyles BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Default; }
            set { base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void BeginInit() { }
        public void EndInit() { Appearance.ApplyTo(this); }
    }

    /// <summary>A button in its skin's colours; its SuperTip shows while the mouse rests on it.</summary>
    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            LookAndFeel.Skin(this);
            SuperToolTip.ShowOnHover(this, () => SuperTip);
        }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public SuperToolTip SuperTip { get; set; }
    }

    /// <summary>
    /// A label that sizes itself to its text (Default: width, Vertical: height for its width). With
    /// AllowHtmlString the tags are dropped from what is shown.
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

        public LabelControl()
        {
            base.AutoSize = true;
            SuperToolTip.ShowOnHover(this, () => SuperTip);
        }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AllowHtmlString { get; set; }
        public SuperToolTip SuperTip { get; set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                base.AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                FitHeight();
            }
        }

        private string ShownText { get { return AllowHtmlString ? Regex.Replace(Text, "<[^>]*>", "") : Text; } }

        private void FitHeight()
        {
            if (autoSizeMode == LabelAutoSizeMode.Vertical)
                Height = TextRenderer.MeasureText(ShownText, Font, new Size(Width, 0), TextFormatFlags.WordBreak).Height;
        }

        protected override void OnCreateControl()
        {
            Appearance.ApplyTo(this);
            AutoEllipsis = Appearance.Options.UseTextOptions && Appearance.TextOptions.Trimming == Trimming.EllipsisCharacter;
            base.OnCreateControl();
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return AllowHtmlString ? TextRenderer.MeasureText(ShownText, Font) + Padding.Size : base.GetPreferredSize(proposedSize);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!AllowHtmlString)
            {
                base.OnPaint(e);
                return;
            }
            TextRenderer.DrawText(e.Graphics, ShownText, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    public class BaseEdit : Control
    {
        public virtual object EditValue { get; set; }
        public virtual void SelectAll() { }
    }

    /// <summary>The in-place text editor a tree list opens for a RepositoryItemTextEdit.</summary>
    public class TextEdit : BaseEdit
    {
        private readonly TextBox box = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };

        internal TextEdit(Repository.RepositoryItemTextEdit item)
        {
            item.Appearance.ApplyTo(this);
            item.Appearance.ApplyTo(box);
            box.KeyDown += delegate (object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
                {
                    e.SuppressKeyPress = true;
                    Closing?.Invoke(this, e.KeyCode == Keys.Return);
                }
            };
            box.LostFocus += delegate { Closing?.Invoke(this, true); };
            Controls.Add(box);
        }

        /// <summary>Raised with true to commit (Enter, focus lost) or false to cancel (Escape).</summary>
        internal event Action<TextEdit, bool> Closing;

        public override object EditValue { get { return box.Text; } set { box.Text = Convert.ToString(value); } }
        public override void SelectAll() { box.SelectAll(); }
        internal void Activate() { box.Focus(); }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            box.SetBounds(2, (Height - box.Height) / 2, Width - 4, box.Height);
        }
    }

    /// <summary>A drop-down combo whose EditValue is its text (null when empty).</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() { Properties = new Repository.RepositoryItemComboBox(this); }
        public Repository.RepositoryItemComboBox Properties { get; private set; }
        public object MenuManager { get; set; }
        public object EditValue { get { return string.IsNullOrEmpty(Text) ? null : Text; } set { Text = Convert.ToString(value); } }
    }

    /// <summary>A checked list box of CheckedListBoxItems; ItemCheck comes after the item's state changed.</summary>
    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        public CheckedListBoxControl() { Items = new Controls.CheckedListBoxItemCollection(this); }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new Controls.CheckedListBoxItemCollection Items { get; private set; }
        public new SelectionMode SelectionMode { get; set; }
        public new event Controls.ItemCheckEventHandler ItemCheck;

        public new Controls.BorderStyles BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? XtraEditors.Controls.BorderStyles.NoBorder : XtraEditors.Controls.BorderStyles.Simple; }
            set { base.BorderStyle = value == XtraEditors.Controls.BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void BeginInit() { }
        public void EndInit() { Appearance.ApplyTo(this); }

        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
        {
            base.OnItemCheck(ice);
            if (Items[ice.Index].CheckState == ice.NewValue)
                return;
            Items[ice.Index].CheckState = ice.NewValue;
            ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(ice.Index, ice.NewValue));
        }
    }

    public class ProgressBarControl : ProgressBar
    {
        public Repository.RepositoryItemProgressBar Properties { get; } = new Repository.RepositoryItemProgressBar();

        public int Position
        {
            get { return Value; }
            set
            {
                Maximum = Properties.Maximum;
                Value = Math.Max(Minimum, Math.Min(Maximum, value));
            }
        }
    }

    public class MarqueeProgressBarControl : ProgressBar
    {
        public MarqueeProgressBarControl() { Style = ProgressBarStyle.Marquee; }
        public Repository.RepositoryItemMarqueeProgressBar Properties { get; } = new Repository.RepositoryItemMarqueeProgressBar();
        public object EditValue { get; set; }
    }
}
