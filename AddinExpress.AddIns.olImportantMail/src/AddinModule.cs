/*
 * Holds the add-in's COM identity and the state shared with its designer half. Initialization
 * reads Reg, then builds PopupWindow, Tasks and SyncComponent in that order, since each takes the
 * one before it. Shutdown disposes them again.
 */
namespace AddinExpress.AddIns.olImportantMail
{
    using System;
    using System.Windows.Forms;
    using System.Globalization;
    using System.Runtime.InteropServices;

    using AddinExpress.AddIns.Common;
    using AddinExpress.AddIns.Common.OL;
    using AddinExpress.AddIns.olImportantMail.Properties;
    using AddinExpress.MSO;
    using AddinExpress.OL;

    using DevExpress.LookAndFeel;
    using DevExpress.Skins;
    using DevExpress.UserSkins;

    using Outlook = Microsoft.Office.Interop.Outlook;

    [Guid("594ADE53-89EB-4E74-A449-A83C51D76958")]
    [ProgId("olImportantMail.AddinModule")]
    public partial class AddinModule : ADXAddinModule
    {
        #region Private Variables

        #region Public Variables

        /// <summary>
        /// Replaced by Reg.Edition during initialization; NewYear switches both buttons to image 1.
        /// </summary>
        internal Editions Edition;
        internal ImportantPopup PopupWindow;
        internal ImportantTasks Tasks;
        internal ADXSyncComponent SyncComponent;
        internal adxRegistry Reg;

        #endregion

        /// <summary>
        /// Set at shutdown start or at Quit, whichever comes first; it stops mail and sync events
        /// from reaching SyncComponent and keeps the other from disposing components twice.
        /// </summary>
        private bool AddinShutDown = false;
        /// <summary>
        /// True after the user confirms hiding the pane despite unread alerts; showing the pane
        /// clears it.
        /// </summary>
        internal bool ClosedForcibly = false;
        internal Cursor HalloweenCursor;
        /// <summary>
        /// OldCulture is restored when the components are disposed.
        /// </summary>
        private CultureInfo newCulture, OldCulture;
        private ADXRibbonTab adxRibbonTab;
        private ADXRibbonGroup adxRibbonGroup1;
        private ImageList imageList32;
        private ImageList imageList16;
        private ADXOlExplorerCommandBar ExplorerCommandBar;
        private ADXOutlookAppEvents adxOutlookEvents;
        private ADXOlFormsManager FormsManager;
        private ADXOlFormsCollectionItem FormsCollectionItem;
        internal ADXRibbonButton RibbonButtonManage;
        internal ADXCommandBarButton CommandBarButtonManage;
        internal DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;

        #endregion

    }
}
