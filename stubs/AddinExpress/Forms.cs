/*
 * Stand-in for the add-in framework's Outlook side (namespace AddinExpress.OL): the forms manager
 * that docks the add-in's forms into the explorer window, the form base class and their events
 * (skeleton: the docking behaviour comes with the start work).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace AddinExpress.OL
{
    public enum ADXOlReadingPaneLayout { adxOlPreviewHide = 0, adxOlPreviewRight = 0x1C36, adxOlPreviewBottom = 0x1C37 }
    public enum ADXOlExplorerLayout { adxExplorerVerticalReadingPane, adxPaneHidden, adxPaneOnBottom }
    public enum ADXOlSplitterBehavior { adxResizable, adxNotResizable }
    public enum ADXOlCachingStrategy { adxNoCaching, adxStoreCached }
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
        public ADXPostMessageReceivedEventArgs(IntPtr wParam, IntPtr lParam) { WParam = wParam; LParam = lParam; }
        public IntPtr WParam { get; private set; }
        public IntPtr LParam { get; private set; }
    }

    public class ADXOlFormsManager : Component
    {
        public delegate void ReadingPaneHide_EventHandler(object sender, ReadingPaneHideEventArgs args);
        public delegate void ReadingPaneShow_EventHandler(object sender, ReadingPaneShowEventArgs args);
        public delegate void ReadingPaneMove_EventHandler(object sender, ReadingPaneMoveEventArgs args);
        public delegate void Error_EventHandler(object sender, ErrorEventArgs args);

        public ADXOlFormsManager(IContainer container) { container.Add(this); }
        public List<ADXOlFormsCollectionItem> Items { get; } = new List<ADXOlFormsCollectionItem>();
        public void SetOwner(ADXAddinModule owner) { }

        public event ReadingPaneHide_EventHandler ADXReadingPaneHide;
        public event ReadingPaneShow_EventHandler ADXReadingPaneShow;
        public event ReadingPaneMove_EventHandler ADXReadingPaneMove;
        public event Error_EventHandler OnError;
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> forms = new List<ADXOlForm>();

        public ADXOlFormsCollectionItem(IContainer container) { container.Add(this); }
        public ADXOlCachingStrategy Cached { get; set; }
        public ADXOlExplorerAllowedDropRegions ExplorerAllowedDropRegions { get; set; }
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public string FormClassName { get; set; }
        public bool IsHiddenStateAllowed { get; set; }
        public bool IsMinimizedStateAllowed { get; set; }
        public ADXRegionBorderStyle RegionBorder { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public ADXOlSplitterBehavior Splitter { get; set; }
        public int FormInstanceCount { get { return forms.Count; } }
        public ADXOlForm FormInstances(int index) { return forms[index]; }
    }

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

        public ADXOlFormsCollectionItem Item { get; internal set; }
        public object ExplorerObj { get; internal set; }
        public void ADXPostMessage(IntPtr wParam, IntPtr lParam) { }

        public event ADXSplitterMoveEventHandler ADXSplitterMove;
        public event ADXPostMessageReceivedEventHandler ADXPostMessageReceived;
        public event BeforeFormShow_EventHandler ADXBeforeFormShow;
        public event AfterFormShow_EventHandler ADXAfterFormShow;
        public event ADXAfterFormHideEventHandler ADXAfterFormHide;
    }
}

namespace AddinExpress.OL.Rules { /// <summary>Named by the add-in's using lines only.</summary>
    public static class RulesNamespace { } }
namespace AddinExpress.OL.Rules.Reporting { public static class RulesReportingNamespace { } }
namespace AddinExpress.OL.UI { public static class UINamespace { } }
namespace AddinExpress.OL.UI.Reporting { public static class UIReportingNamespace { } }
