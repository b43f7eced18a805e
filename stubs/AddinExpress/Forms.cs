/*
 * Stand-in for the add-in framework's Outlook side (namespace AddinExpress.OL): the forms manager
 * that docks the add-in's forms into the explorer window, the form base class and their events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.OL
{
    public enum ADXOlReadingPaneLayout { adxOlPreviewHide = 0, adxOlPreviewRight = 0x1C36 }
    public enum ADXOlExplorerLayout { adxExplorerVerticalReadingPane, adxPaneHidden, adxPaneOnBottom }
    public enum ADXOlSplitterBehavior { adxResizable, adxNotResizable }
    public enum ADXOlCachingStrategy { adxStoreCached }
    [Flags] public enum ADXOlExplorerAllowedDropRegions { adxolText = 1, adxolRight = 2 }
    [Flags] public enum ADXOlExplorerItemTypes { adxolcontSystemExplorer = 1, adxolcontPublicExcl = 2, adxolcontPrivateExcl = 4, adxolcontQuery = 8, adxolcontMail = 16, adxolcontPFolderExcl = 32, adxolcontMAPIOFolder = 64 }
    public enum ADXRegionBorderStyle { adxBorderNotSet }

    public class ReadingPaneMoveEventArgs : EventArgs { public ADXOlReadingPaneLayout ReadingPaneLayout { get; set; } }
    public class ReadingPaneShowEventArgs : EventArgs { public ADXOlReadingPaneLayout ReadingPaneLayout { get; set; } }
    public class ReadingPaneHideEventArgs : EventArgs { }
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception) { Exception = exception; }
        public bool Handled { get; set; }
        public Exception Exception { get; private set; }
    }

    public delegate void ADXPostMessageReceivedEventHandler(object sender, ADXPostMessageReceivedEventArgs e);
    public class ADXPostMessageReceivedEventArgs : EventArgs
    {
        public ADXPostMessageReceivedEventArgs(IntPtr wParam) { WParam = wParam; }
        public IntPtr WParam { get; private set; }
    }

    /// <summary>
    /// Docks its items' forms in the explorer window and raises the reading pane events: once a
    /// form is first shown, then whenever the explorer's reading pane is shown or hidden.
    /// </summary>
    public class ADXOlFormsManager : Component
    {
        public delegate void ReadingPaneHide_EventHandler(object sender, ReadingPaneHideEventArgs args);
        public delegate void ReadingPaneShow_EventHandler(object sender, ReadingPaneShowEventArgs args);
        public delegate void ReadingPaneMove_EventHandler(object sender, ReadingPaneMoveEventArgs args);
        public delegate void Error_EventHandler(object sender, ErrorEventArgs args);

        private ADXAddinModule owner;
        private bool? readingPaneVisible;

        public ADXOlFormsManager(IContainer container) { container.Add(this); }
        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();
        public void SetOwner(ADXAddinModule owner) { this.owner = owner; }

        public event ReadingPaneHide_EventHandler ADXReadingPaneHide;
        public event ReadingPaneShow_EventHandler ADXReadingPaneShow;
        /// <summary>
        /// ADXReadingPaneMove is declared but never raised in this stub, while Add-in Express
        /// raises it when the reading pane changes position.
        /// </summary>
        public event ReadingPaneMove_EventHandler ADXReadingPaneMove;
        public event Error_EventHandler OnError;

        internal void Attach(ExplorerClass explorer)
        {
            foreach (ADXOlFormsCollectionItem item in Items)
            {
                item.Manager = this;
                Raise(() => item.CreateForm(owner.GetType().Assembly.GetType(item.FormClassName, true), explorer));
            }
            EventHandler watch = (s, e) =>
            {
                if (readingPaneVisible != null)
                    WatchReadingPane(explorer);
            };
            System.Windows.Forms.Application.Idle += watch;
            explorer.Window.Disposed += (s, e) => System.Windows.Forms.Application.Idle -= watch;
        }

        /// <summary>
        /// Reports the explorer's reading pane when it changed since the last report; the first
        /// report comes once a form has been shown in the explorer.
        /// </summary>
        internal void WatchReadingPane(ExplorerClass explorer)
        {
            bool visible = explorer.IsPaneVisible(OlPane.olPreview);
            if (visible == readingPaneVisible)
                return;
            readingPaneVisible = visible;
            if (visible)
                Raise(() => ADXReadingPaneShow?.Invoke(this, new ReadingPaneShowEventArgs { ReadingPaneLayout = ADXOlReadingPaneLayout.adxOlPreviewRight }));
            else
                Raise(() => ADXReadingPaneHide?.Invoke(this, new ReadingPaneHideEventArgs()));
        }

        /// <summary>Runs a form or manager handler: an exception goes to OnError.</summary>
        internal void Raise(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception ex)
            {
                ErrorEventArgs args = new ErrorEventArgs(ex);
                OnError?.Invoke(this, args);
                if (!args.Handled)
                    Console.Error.WriteLine(ex);
            }
        }
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> forms = new List<ADXOlForm>();
        private ADXOlExplorerLayout explorerLayout;
        private ADXOlSplitterBehavior splitter;

        public ADXOlFormsCollectionItem(IContainer container) { container.Add(this); }
        public ADXOlCachingStrategy Cached { get; set; }
        public ADXOlExplorerAllowedDropRegions ExplorerAllowedDropRegions { get; set; }
        /// <summary>
        /// ExplorerItemTypes, like Cached, ExplorerAllowedDropRegions and IsHiddenStateAllowed, is
        /// only stored in this stub: Attach creates and shows a form for every item in the explorer
        /// it is given. Add-in Express uses ExplorerItemTypes to choose the folder types whose
        /// explorer shows the form.
        /// </summary>
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public string FormClassName { get; set; }
        public bool IsHiddenStateAllowed { get; set; }
        public bool IsMinimizedStateAllowed { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public int FormInstanceCount { get { return forms.Count; } }
        public ADXOlForm FormInstances(int index) { return forms[index]; }
        internal ADXOlFormsManager Manager { get; set; }

        /// <summary>
        /// A new layout re-docks the shown forms: each is hidden and, unless the layout hides the
        /// region, shown again.
        /// </summary>
        public ADXOlExplorerLayout ExplorerLayout
        {
            get { return explorerLayout; }
            set
            {
                if (explorerLayout == value)
                    return;
                explorerLayout = value;
                foreach (ADXOlForm form in forms.ToArray())
                    if (!form.IsDisposed && form.FormShown)
                    {
                        form.Hide();
                        if (value != ADXOlExplorerLayout.adxPaneHidden)
                            form.Show();
                    }
            }
        }

        public ADXOlSplitterBehavior Splitter
        {
            get { return splitter; }
            set
            {
                splitter = value;
                foreach (ADXOlForm form in forms)
                    form.UpdateRegion();
            }
        }

        /// <summary>Creates the form for the explorer, docks it at the bottom of its window and shows it.</summary>
        internal void CreateForm(Type formType, ExplorerClass explorer)
        {
            ADXOlForm form = (ADXOlForm)Activator.CreateInstance(formType);
            form.Item = this;
            form.ExplorerObj = explorer;
            forms.Add(form);
            form.DockIn(explorer.Window);
            form.Show();
        }
    }

    /// <summary>
    /// A form docked in a region at the bottom of the explorer window, under a splitter bar. Show
    /// and Hide raise ADXBeforeFormShow (which may veto by setting Visible to false),
    /// ADXAfterFormShow and ADXAfterFormHide; the region is shown while the form is and the
    /// item's layout does not hide it.
    /// </summary>
    public class ADXOlForm : Form
    {
        public delegate void ADXSplitterMoveEventHandler(object sender, ADXSplitterMoveEventArgs e);
        public delegate void BeforeFormShow_EventHandler();
        public delegate void AfterFormShow_EventHandler();
        public delegate void ADXAfterFormHideEventHandler(object sender, ADXAfterFormHideEventArgs e);

        public class ADXSplitterMoveEventArgs : EventArgs
        {
            public ADXSplitterMoveEventArgs(Size newRegionSize) { NewRegionSize = newRegionSize; }
            public bool Cancel { get; set; }
            public Size NewRegionSize { get; private set; }
        }

        public class ADXAfterFormHideEventArgs : EventArgs
        {
        }

        private Panel region, splitterBar;
        private bool beforeShow, vetoed;
        private int dragStart = -1;

        public ADXOlFormsCollectionItem Item { get; internal set; }
        public object ExplorerObj { get; internal set; }
        internal bool FormShown { get; private set; }

        public void ADXPostMessage(IntPtr wParam, IntPtr lParam)
        {
            BeginInvoke((Action)(() => Item.Manager.Raise(() => ADXPostMessageReceived?.Invoke(this, new ADXPostMessageReceivedEventArgs(wParam)))));
        }

        public event ADXSplitterMoveEventHandler ADXSplitterMove;
        public event ADXPostMessageReceivedEventHandler ADXPostMessageReceived;
        public event BeforeFormShow_EventHandler ADXBeforeFormShow;
        public event AfterFormShow_EventHandler ADXAfterFormShow;
        public event ADXAfterFormHideEventHandler ADXAfterFormHide;

        internal void DockIn(Form window)
        {
            TopLevel = false;
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyle.Top;
            splitterBar = new Panel { Dock = DockStyle.Top, Height = 5, BackColor = SystemColors.ControlDark };
            splitterBar.MouseDown += (s, e) => dragStart = Item.Splitter == ADXOlSplitterBehavior.adxResizable ? e.Y : -1;
            splitterBar.MouseUp += (s, e) => EndDrag(e.Y);
            region = new Panel { Dock = DockStyle.Bottom, Visible = false };
            region.Controls.Add(this);
            region.Controls.Add(splitterBar);
            SizeChanged += (s, e) => region.Height = splitterBar.Height + Height;
            region.Height = splitterBar.Height + Height;
            window.Controls.Add(region);
        }

        /// <summary>A drag of the splitter bar asks ADXSplitterMove for the new size.</summary>
        private void EndDrag(int y)
        {
            if (dragStart < 0)
                return;
            ADXSplitterMoveEventArgs e = new ADXSplitterMoveEventArgs(new Size(Width, Height - (y - dragStart)));
            dragStart = -1;
            Item.Manager.Raise(() => ADXSplitterMove?.Invoke(this, e));
            if (!e.Cancel)
                Height = e.NewRegionSize.Height;
        }

        internal void UpdateRegion()
        {
            if (region == null)
                return;
            region.Visible = FormShown && Item.ExplorerLayout != ADXOlExplorerLayout.adxPaneHidden;
            splitterBar.Cursor = Item.Splitter == ADXOlSplitterBehavior.adxResizable ? Cursors.HSplit : Cursors.Default;
        }

        protected override void SetVisibleCore(bool value)
        {
            if (Item == null)
            {
                base.SetVisibleCore(value);
                return;
            }
            if (beforeShow)
            {
                vetoed = !value;
                return;
            }
            if (value)
            {
                base.SetVisibleCore(true);
                beforeShow = true;
                vetoed = false;
                Item.Manager.Raise(() => ADXBeforeFormShow?.Invoke());
                beforeShow = false;
                if (vetoed)
                {
                    base.SetVisibleCore(false);
                    return;
                }
                FormShown = true;
                UpdateRegion();
                Item.Manager.Raise(() => ADXAfterFormShow?.Invoke());
                Item.Manager.WatchReadingPane((ExplorerClass)ExplorerObj);
            }
            else
            {
                base.SetVisibleCore(false);
                FormShown = false;
                UpdateRegion();
                Item.Manager.Raise(() => ADXAfterFormHide?.Invoke(this, new ADXAfterFormHideEventArgs()));
            }
        }
    }
}

namespace AddinExpress.OL.Rules { /// <summary>Named by the add-in's using lines only.</summary>
    public static class RulesNamespace { } }
namespace AddinExpress.OL.Rules.Reporting { public static class RulesReportingNamespace { } }
namespace AddinExpress.OL.UI { public static class UINamespace { } }
namespace AddinExpress.OL.UI.Reporting { public static class UIReportingNamespace { } }
