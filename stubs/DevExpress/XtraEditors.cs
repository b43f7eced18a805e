/*
 * Stand-in for the UI control suite's editors (namespaces DevExpress.XtraEditors,
 * DevExpress.XtraEditors.Controls, DevExpress.XtraEditors.Repository), each on the Windows Forms
 * control closest to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum CheckStyles { Standard, Radio, Default }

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

    public class ComboBoxItemCollection : List<object>
    {
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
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
    public enum LabelAutoSizeMode { None, Default, Horizontal, Vertical }

    public class XtraForm : Form
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraUserControl : UserControl
    {
    }

    public class XtraScrollableControl : Panel
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public new Controls.BorderStyles BorderStyle { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SimpleButton : Button
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public SuperToolTip SuperTip { get; set; }
    }

    public class LabelControl : Label
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public bool AllowHtmlString { get; set; }
        public new LabelAutoSizeMode AutoSizeMode { get; set; }
        public SuperToolTip SuperTip { get; set; }
    }

    public class BaseEdit : Control
    {
        public virtual object EditValue { get; set; }
        public virtual void SelectAll() { }
    }

    public class ComboBoxEdit : ComboBox
    {
        public Repository.RepositoryItemComboBox Properties { get; } = new Repository.RepositoryItemComboBox();
        public object MenuManager { get; set; }
        public object EditValue { get { return string.IsNullOrEmpty(Text) ? null : Text; } set { Text = Convert.ToString(value); } }
    }

    public class CheckedListBoxControl : Control, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Controls.BorderStyles BorderStyle { get; set; }
        public bool CheckOnClick { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public List<Controls.CheckedListBoxItem> Items { get; } = new List<Controls.CheckedListBoxItem>();
        public event Controls.ItemCheckEventHandler ItemCheck;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ProgressBarControl : ProgressBar
    {
        public Repository.RepositoryItemProgressBar Properties { get; } = new Repository.RepositoryItemProgressBar();
        public int Position { get; set; }
    }

    public class MarqueeProgressBarControl : ProgressBar
    {
        public Repository.RepositoryItemMarqueeProgressBar Properties { get; } = new Repository.RepositoryItemMarqueeProgressBar();
        public object EditValue { get; set; }
    }
}
