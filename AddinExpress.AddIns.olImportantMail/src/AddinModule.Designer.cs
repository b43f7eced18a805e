namespace AddinExpress.AddIns.olImportantMail
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using AddinExpress.MSO;
    using AddinExpress.OL;
    using AddinExpress.OL.Rules;
    using AddinExpress.OL.Rules.Reporting;
    using AddinExpress.OL.UI;
    using AddinExpress.OL.UI.Reporting;

    partial class AddinModule
    {
        internal IntPtr MainExplorerHande = IntPtr.Zero;
        internal IntPtr MainPaneHande = IntPtr.Zero;
        internal ADXOlReadingPaneLayout ReadingPaneLayout = ADXOlReadingPaneLayout.adxOlPreviewHide;
        internal IntPtr HalloweenCursorImage = IntPtr.Zero;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AddinModule()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.TalvaTra).Assembly);
            InitializeComponent();
        }

        ///<summary>
        /// Required method for designer support.
        /// Do not modify the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxRibbonTab = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.RibbonButtonManage = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList32 = new System.Windows.Forms.ImageList(this.components);
            this.imageList16 = new System.Windows.Forms.ImageList(this.components);
            this.ExplorerCommandBar = new AddinExpress.MSO.ADXOlExplorerCommandBar(this.components);
            this.CommandBarButtonManage = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxOutlookEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            this.FormsManager = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.FormsCollectionItem = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            // 
            // adxRibbonTab
            // 
            this.adxRibbonTab.Caption = "Sample Tools";
            this.adxRibbonTab.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab.Id = "ABLEBITS.OUTLOOK.RIBBON.TAB";
            this.adxRibbonTab.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.adxRibbonTab.Shared = true;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Caption = "Important Mail Alert";
            this.adxRibbonGroup1.Controls.Add(this.RibbonButtonManage);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_0ca46dd668e348a7bc65cefab72b6d64";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            // 
            // RibbonButtonManage
            // 
            this.RibbonButtonManage.Caption = "Important Mail Alert";
            this.RibbonButtonManage.Id = "adxRibbonButton_937eaa279dad49c7832c907e4844d2fb";
            this.RibbonButtonManage.Image = 0;
            this.RibbonButtonManage.ImageList = this.imageList32;
            this.RibbonButtonManage.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.RibbonButtonManage.Pressed = true;
            this.RibbonButtonManage.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookExplorer;
            this.RibbonButtonManage.Size = AddinExpress.MSO.ADXRibbonXControlSize.Large;
            this.RibbonButtonManage.ToggleButton = true;
            this.RibbonButtonManage.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.RibbonButtonManage_OnClick);
            // 
            // imageList32
            // 
            this.imageList32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList32.ImageStream")));
            this.imageList32.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList32.Images.SetKeyName(0, "important32.ico");
            this.imageList32.Images.SetKeyName(1, "ima-ny-32-ico.png");
            // 
            // imageList16
            // 
            this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
            this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList16.Images.SetKeyName(0, "important16.ico");
            this.imageList16.Images.SetKeyName(1, "ima-ny-16-ico.png");
            // 
            // ExplorerCommandBar
            // 
            this.ExplorerCommandBar.CommandBarName = "Sample Tools";
            this.ExplorerCommandBar.CommandBarTag = "66e339e1-25a9-45d3-a627-a53290e755e3";
            this.ExplorerCommandBar.Controls.Add(this.CommandBarButtonManage);
            this.ExplorerCommandBar.Temporary = true;
            this.ExplorerCommandBar.UpdateCounter = 48;
            // 
            // CommandBarButtonManage
            // 
            this.CommandBarButtonManage.Caption = "Important Mail Alert";
            this.CommandBarButtonManage.ControlTag = "558047f7-15f8-4851-82ce-642397210b5e";
            this.CommandBarButtonManage.Image = 0;
            this.CommandBarButtonManage.ImageList = this.imageList16;
            this.CommandBarButtonManage.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.CommandBarButtonManage.State = AddinExpress.MSO.ADXMsoButtonState.adxMsoButtonDown;
            this.CommandBarButtonManage.Style = AddinExpress.MSO.ADXMsoButtonStyle.adxMsoButtonIconAndCaption;
            this.CommandBarButtonManage.Temporary = true;
            this.CommandBarButtonManage.UpdateCounter = 12;
            this.CommandBarButtonManage.Click += new AddinExpress.MSO.ADXClick_EventHandler(this.CommandBarButtonManage_Click);
            // 
            // adxOutlookEvents
            // 
            this.adxOutlookEvents.Quit += new System.EventHandler(this.adxOutlookEvents_Quit);
            this.adxOutlookEvents.NewMailEx += new AddinExpress.MSO.ADXOlNewMailEx_EventHandler(this.adxOutlookEvents_NewMailEx);
            this.adxOutlookEvents.SyncError += new AddinExpress.MSO.ADXOlSyncObjectError_EventHandler(this.adxOutlookEvents_SyncError);
            this.adxOutlookEvents.SyncEnd += new AddinExpress.MSO.ADXOlSyncObjectEnd_EventHandler(this.adxOutlookEvents_SyncEnd);
            this.adxOutlookEvents.SyncStart += new AddinExpress.MSO.ADXOlSyncObjectStart_EventHandler(this.adxOutlookEvents_SyncStart);
            // 
            // FormsManager
            // 
            this.FormsManager.Items.Add(this.FormsCollectionItem);
            this.FormsManager.ADXReadingPaneHide += new AddinExpress.OL.ADXOlFormsManager.ReadingPaneHide_EventHandler(this.FormsManager_ADXReadingPaneHide);
            this.FormsManager.ADXReadingPaneShow += new AddinExpress.OL.ADXOlFormsManager.ReadingPaneShow_EventHandler(this.FormsManager_ADXReadingPaneShow);
            this.FormsManager.ADXReadingPaneMove += new AddinExpress.OL.ADXOlFormsManager.ReadingPaneMove_EventHandler(this.FormsManager_ADXReadingPaneMove);
            this.FormsManager.OnError += new AddinExpress.OL.ADXOlFormsManager.Error_EventHandler(this.FormsManager_OnError);
            this.FormsManager.SetOwner(this);
            // 
            // FormsCollectionItem
            // 
            this.FormsCollectionItem.Cached = AddinExpress.OL.ADXOlCachingStrategy.adxStoreCached;
            this.FormsCollectionItem.ExplorerAllowedDropRegions = AddinExpress.OL.ADXOlExplorerAllowedDropRegions.adxolText | AddinExpress.OL.ADXOlExplorerAllowedDropRegions.adxolRight;
            this.FormsCollectionItem.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontSystemExplorer |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontPublicExcl |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontPrivateExcl |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontQuery |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontMail |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontPFolderExcl |
                AddinExpress.OL.ADXOlExplorerItemTypes.adxolcontMAPIOFolder;
            this.FormsCollectionItem.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.adxExplorerVerticalReadingPane;
            this.FormsCollectionItem.FormClassName = "AddinExpress.AddIns.olImportantMail.OutlookPane";
            this.FormsCollectionItem.IsHiddenStateAllowed = false;
            this.FormsCollectionItem.IsMinimizedStateAllowed = false;
            this.FormsCollectionItem.RegionBorder = AddinExpress.OL.ADXRegionBorderStyle.adxBorderNotSet;
            // 
            // defaultLookAndFeel
            // 
            this.defaultLookAndFeel.LookAndFeel.SkinName = "Ixnenex_Blue1";
            // 
            // AddinModule
            // 
            this.AddinName = "Important Mail Alert for Microsoft Outlook";
            this.Description = "Important Mail Alert for Microsoft Outlook";
            this.Namespace = "Ablebits";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);
            this.AddinBeginShutdown += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinBeginShutdown);
            this.OnError += new AddinExpress.MSO.ADXError_EventHandler(this.AddinModule_OnError);
            this.OfficeColorSchemeChanged += new AddinExpress.MSO.OfficeColorSchemeChanged_EventHandler(this.AddinModule_OfficeColorSchemeChanged);

        }

        public override IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        [ComRegisterFunction()]
        public static void AddinRegister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [ComUnregisterFunction()]
        public static void AddinUnregister(System.Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        public static AddinModule CurrentInstance
        {
            get
            {
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        public Microsoft.Office.Interop.Outlook._Application OutlookApp
        {
            get
            {
                return this.HostApplication as Microsoft.Office.Interop.Outlook._Application;
            }
        }

        public int UnreadCount
        {
            get
            {
                if (Tasks != null)
                    return Tasks.UnreadCount;
                return 0;
            }
        }

        private void ShowHelpAbout(DevExpress.XtraBars.BarItemVisibility Support)
        {
            if (OutlookApp == null) return;
            if (Reg == null) return;
            if (Reg.FirstStart)
            {
                Utils.ShowAboutForm(Support, true);
                Common.OL.adxHtmlHelp.ShowHelp(System.IO.Path.Combine(Common.OL.adxUtils.GetAppDirectory(), System.IO.Path.GetFileName("help.chm")), "/first-start.html");
                CurrentInstance.Reg.FirstStart = false;
            }
        }

        private void DisposeAddinComponents()
        {
            if (HalloweenCursorImage != IntPtr.Zero)
                Utils.DestroyIcon(HalloweenCursorImage);
            if (HalloweenCursor != null)
                HalloweenCursor.Dispose();
            if (SyncComponent != null)
            {
                SyncComponent.StopSyncs();
                SyncComponent.StopTimers();
                SyncComponent.Dispose();
            }
            if (PopupWindow != null)
                PopupWindow.Dispose();
            ResourcesManager.Dispose();
            if (OldCulture != null)
                System.Threading.Thread.CurrentThread.CurrentCulture = OldCulture;
        }

        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            if (OutlookApp == null) return;
            Log.AddMessage(" #### AddinModule_AddinStartupComplete");
            ShowHelpAbout(DevExpress.XtraBars.BarItemVisibility.Always);
        }

        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            if (OutlookApp == null) return;
            Log.AddMessage(" #### AddinModule_AddinInitialize");

            Reg = new adxRegistry(AddinModule.CurrentInstance.RegistryKey);
            Edition = Reg.Edition;

            if (Edition == Editions.Halloween)
            {
                HalloweenCursorImage = Utils.GetCursor(Properties.Resources.cursor_hand_ani);
                if (HalloweenCursorImage != IntPtr.Zero)
                    HalloweenCursor = new Cursor(HalloweenCursorImage);
            }

            if (Edition == Editions.NewYear)
            {
                RibbonButtonManage.Image = 1;
                CommandBarButtonManage.Image = 1;
            }

            if (HostMajorVersion >= 14)
                ExplorerCommandBar.UseForRibbon = false;

            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.TalvaTra).Assembly);

            OldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            newCulture = new System.Globalization.CultureInfo(OutlookApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI));
            System.Threading.Thread.CurrentThread.CurrentCulture = newCulture;

            DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(Common.OL.adxSkinUtils.GetSkinName(OfficeColorScheme));

            ResourcesManager.Initialize();
            AddinSettings.Load();
            PopupWindow = new ImportantPopup();
            Tasks = new ImportantTasks(PopupWindow);
            Tasks.Clear();
            Tasks.Load();
            PopupWindow.SetTasks(Tasks);
            SyncComponent = new ADXSyncComponent();
            SyncComponent.SetFindAttributes(Tasks);
        }

        private void AddinModule_AddinBeginShutdown(object sender, EventArgs e)
        {
            if (OutlookApp == null) return;
            Log.AddMessage(" #### AddinModule_AddinBeginShutdown");
            if (this.AddinShutDown) return;
            this.AddinShutDown = true;
            DisposeAddinComponents();
        }

        private void adxOutlookEvents_Quit(object sender, System.EventArgs e)
        {
            if (HostMajorVersion == 14)
            {
                if (!AddinShutDown)
                    DisposeAddinComponents();
                AddinShutDown = true;
                Log.AddMessage(" #### AddinModule.adxOutlookEvents_Quit");
                Log.Save(System.IO.Path.Combine(AddinSettings.DirectoryName, "adxlog.txt"));
            }
        }

        private void AddinModule_AddinFinalize(object sender, EventArgs e)
        {
            Log.AddMessage(" #### AddinModule_AddinFinalize");
            Log.Save(System.IO.Path.Combine(AddinSettings.DirectoryName, "adxlog.txt"));
        }

        private void AddinModule_OfficeColorSchemeChanged(object sender, OfficeColorScheme theme)
        {
            if (OutlookApp == null) return;
            DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(Common.OL.adxSkinUtils.GetSkinName(theme));
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.DoColorSchemeChanged(theme);
                }
            }
        }

        #region OnError Handles

        private void AddinModule_OnError(ADXErrorEventArgs e)
        {
            e.Handled = true;
            Log.AddException(" #### AddinModule_OnError", e.ADXError.Message);
        }

        private void FormsManager_OnError(object sender, ErrorEventArgs args)
        {
            args.Handled = true;
            Log.AddException(" #### FormsManager_OnError", args.Exception.Message);
        }

        #endregion

        #region Synching

        private void adxOutlookEvents_NewMailEx(object sender, string entryIDCollection)
        {
            Log.AddMessage(" #### adxOutlookEvents_NewMailEx");
            if ((!AddinShutDown) && (SyncComponent != null))
                SyncComponent.OutlookApplication_NewMailEx(entryIDCollection);
        }

        private void adxOutlookEvents_SyncStart(object sender, object syncObject)
        {
            Log.AddMessage(" #### adxOutlookEvents_SyncStart");
            if ((!AddinShutDown) && (SyncComponent != null))
                SyncComponent.CurrentSyncObject_SyncStart();
        }

        private void adxOutlookEvents_SyncEnd(object sender, object syncObject)
        {
            Log.AddMessage(" #### adxOutlookEvents_SyncEnd");
            if ((!AddinShutDown) && (SyncComponent != null))
                SyncComponent.CurrentSyncObject_SyncEnd();
        }

        private void adxOutlookEvents_SyncError(object sender, object syncObject, int code, string description)
        {
        }
        #endregion

        #region UI Buttons

        private void rbNewWaiting_OnClick(object sender, IRibbonControl control, bool pressed)
        {

        }

        private void adxRibbonButton1_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            ShowActiveWaitings(true);
        }

        private void cmdbNew_Click(object sender)
        {
        }

        private void cmdbActive_Click(object sender)
        {
            ShowActiveWaitings(true);
        }

        internal void ChangeCommandBarButtons(bool Down)
        {
            if (OutlookApp == null) return;
            if (Down)
                CommandBarButtonManage.State = ADXMsoButtonState.adxMsoButtonDown;
            else
                CommandBarButtonManage.State = ADXMsoButtonState.adxMsoButtonUp;
        }

        internal void ChangeButtonsState(bool APressed)
        {
            if (OutlookApp == null) return;
            if (APressed)
            {
                RibbonButtonManage.Pressed = true;
                ChangeCommandBarButtons(true);
            }
            else
            {
                RibbonButtonManage.Pressed = false;
                ChangeCommandBarButtons(false);
            }
        }

        private void RibbonButtonManage_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            if (RibbonButtonManage.Pressed)
            {
                Reg.PaneVisible = true;
                ShowActiveWaitings(true);
                ChangeCommandBarButtons(true);
            }
            else
            {
                Reg.PaneVisible = false;
                ChangeCommandBarButtons(false);
                ShowActiveWaitings(false);
            }
        }

        private void CommandBarButtonManage_Click(object sender)
        {
            bool AValue = false;
            if (CommandBarButtonManage.State == ADXMsoButtonState.adxMsoButtonUp)
            {
                AValue = true;
                RibbonButtonManage.Pressed = AValue;
            }
            else
            {
                AValue = false;
                ChangeCommandBarButtons(AValue);
                RibbonButtonManage.Pressed = false;
            }
            if (AValue)
            {
                Reg.PaneVisible = true;
                ShowActiveWaitings(true);
            }
            else
            {
                Reg.PaneVisible = false;
                ShowActiveWaitings(false);
            }
        }

        #endregion

        public void ShowActiveWaitings(bool Show)
        {
            ShowActiveWaitings(Show, false);
        }

        public void ShowActiveWaitings(bool Show, bool ActivateAlertsTab)
        {
            if (!Show)
            {
                int unreaded = Tasks.UnreadCount;
                if (unreaded > 0)
                {
                    string msg = String.Format(
                        "There {0} {1} unread alert{2}, are you sure want to hide this pane?",
                        unreaded == 1 ? "is" : "are", unreaded.ToString(), unreaded == 1 ? "" : "s", unreaded == 1 ? "it" : "them");
                    if (System.Windows.Forms.MessageBox.Show(msg, "Important Mail Alert for Microsoft Outlook", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        RibbonButtonManage.Pressed = true;
                        ChangeCommandBarButtons(true);
                        CurrentInstance.Reg.PaneVisible = true;
                        return;
                    }
                    ClosedForcibly = true;
                }
                CurrentInstance.Reg.PaneVisible = false;
            }
            else
                ClosedForcibly = false;
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                    {
                        if (Show)
                        {
                            if ((ActivateAlertsTab) && (item.ExplorerObj != null))
                                item.ExplorerObj.GetType().InvokeMember("Display",
                                    BindingFlags.InvokeMethod, null, item.ExplorerObj, new object[] { });
                            item.Show();
                            if (ActivateAlertsTab)
                                item.ActivateAlertsTab();
                            else
                                item.ActivateRulesTabIfNullable();
                        }
                        else
                            item.Hide();
                    }
                }
            }
        }

        public void ShowHideRulesTree(bool Show)
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.ShowHideRulesTree(Show);
                }
            }
        }

        public void ShowHideAlertsTree(bool Show)
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.ShowHideAlertsTree(Show);
                }
            }
        }

        public void MaximizePanes(bool Minimized)
        {
            bool NewMinimized = !Minimized;
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.Minimized = NewMinimized;
                }
            }
        }

        public void ActivateAlertsTab()
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.ActivateAlertsTab();
                }
            }
        }

        public void ActivateRulesTab()
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                        item.ActivateRulesTab();
                }
            }
        }

        public void FullRefreshActiveWaitings(OutlookPane PaneNotRefresh)
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if ((!item.IsDisposed && (item != PaneNotRefresh)))
                        item.FullRefreshData();
                }
            }
        }

        public void RefreshActiveWaitings(bool DoVisible)
        {
            if (DoVisible)
            {
                ClosedForcibly = false;
                Reg.PaneVisible = true;
            }

            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if (!item.IsDisposed)
                    {
                        item.RefreshData();
                        if (DoVisible && !item.Visible)
                            item.Show();
                        if (DoVisible && item.Minimized == true)
                            item.Minimized = false;
                    }
                }
            }
            if (DoVisible)
                ActivateAlertsTab();
        }

        public void InvalidateRules()
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if ((!item.IsDisposed) && (item.Visible))
                        item.InvalidateRules();
                }
            }
        }

        public void InvalidateAlerts()
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if ((!item.IsDisposed) && (item.Visible))
                        item.InvalidateAlerts();
                }
            }
        }

        public void InvalidatePanes()
        {
            for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
            {
                var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                if (item != null)
                {
                    if ((!item.IsDisposed) && (item.Visible))
                        item.InvalidatePane();
                }
            }
        }

        #region detect reading pane events

        private void ReshowAllPanes(ADXOlReadingPaneLayout layout)
        {
            ADXOlReadingPaneLayout prevLayout = ReadingPaneLayout;
            Microsoft.Office.Interop.Outlook.Explorer explorer = null;
            try
            {
                explorer = OutlookApp.ActiveExplorer();
                if ((explorer != null) && (MainExplorerHande == GetOutlookWindowHandle(explorer)))
                    ReadingPaneLayout = layout;
            }
            finally
            {
                if (explorer != null)
                    Marshal.ReleaseComObject(explorer);
                explorer = null;
            }
            if (ReadingPaneLayout != prevLayout)
            {
                for (int i = 0; i < FormsCollectionItem.FormInstanceCount; i++)
                {
                    var item = FormsCollectionItem.FormInstances(i) as OutlookPane;
                    if (item != null)
                    {
                        if (!item.IsDisposed)
                        {
                            if ((layout == ADXOlReadingPaneLayout.adxOlPreviewHide) && (item.Item.ExplorerLayout != ADXOlExplorerLayout.adxExplorerVerticalReadingPane))
                                item.Item.ExplorerLayout = ADXOlExplorerLayout.adxExplorerVerticalReadingPane;
                            item.AfterFormShow = true;
                            item.Hide(); item.AfterFormShow = false;
                            item.Show();
                        }
                    }
                }
            }
        }

        private void FormsManager_ADXReadingPaneMove(object sender, ReadingPaneMoveEventArgs args)
        {
            ReshowAllPanes(args.ReadingPaneLayout);
        }

        private void FormsManager_ADXReadingPaneShow(object sender, ReadingPaneShowEventArgs args)
        {
            ReshowAllPanes(args.ReadingPaneLayout);
        }

        private void FormsManager_ADXReadingPaneHide(object sender, ReadingPaneHideEventArgs args)
        {
            ReshowAllPanes(ADXOlReadingPaneLayout.adxOlPreviewHide);
        }

        #endregion
    }
}
