/*
 * Shows the top-level Outlook stores as a checked list and keeps the add-in's excluded-store
 * settings in step with the ticks. Fill asks GetOutlookStorages for each store's name and entry
 * ID, then ticks every store not already excluded, keeping the entry ID as the item value.
 * Toggling an item later adds or removes that entry ID in AddinSettings. The background is painted
 * by hand, with its colour chosen from the current edition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;

namespace AddinExpress.AddIns.olImportantMail
{
  public class PopupSettings : System.Windows.Forms.UserControl
  {
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.CheckedListBoxControl StorageList;
    private DevExpress.XtraEditors.XtraScrollableControl ScrollableCtrl;
    private System.Windows.Forms.Label lCaption;

    internal Editions Edition
    {
      get
      {
        return AddinModule.CurrentInstance.Edition;
      }
    }
    public PopupSettings()
    {
      InitializeComponent();
    }

    public Microsoft.Office.Interop.Outlook._Application OutlookApp
    {
      get
      {
        return AddinModule.CurrentInstance.OutlookApp;
      }
    }

    /// <summary>
    /// Rebuilds the list from scratch on every call, so stores that no longer exist disappear; if
    /// Outlook is unavailable the list is simply left empty.
    /// </summary>
    public void Fill()
    {
      StorageList.Items.Clear();

      List<OutlookStorage> storages = GetOutlookStorages();
      if (storages == null) return;

      DevExpress.XtraEditors.Controls.CheckedListBoxItem item;
      foreach (OutlookStorage st in storages)
      {
        item = new DevExpress.XtraEditors.Controls.CheckedListBoxItem();
        item.Description = st.Name;
        item.Value = st.EntryID;
        // A store counts as scanned by default, so only an entry ID already recorded as excluded
        // starts unticked.
        if (AddinSettings.ContainsExcludedStorage(st.EntryID))
          item.CheckState = System.Windows.Forms.CheckState.Unchecked;
        else
          item.CheckState = System.Windows.Forms.CheckState.Checked;

        StorageList.Items.Add(item);
      }
    }

    internal class OutlookStorage
    {
      internal string EntryID;
      internal string Name;
      internal OutlookStorage()
      {
        EntryID = string.Empty;
        Name = string.Empty;
      }
      internal OutlookStorage(string entryID, string name)
      {
        EntryID = entryID;
        Name = name;
      }
    }

    /// <summary>
    /// Returns null only when no Outlook application is available, and otherwise a possibly empty
    /// list of the namespace's top-level folders in Outlook's own order.
    /// </summary>
    internal List<OutlookStorage> GetOutlookStorages()
    {
      List<OutlookStorage> storages = new List<OutlookStorage>();

      Outlook.NameSpace nsp = null;
      Outlook.Folders ff = null;
      try
      {
        if (OutlookApp == null)
          return null;

        nsp = OutlookApp.GetNamespace("MAPI");
        if (nsp != null)
        {
          ff = nsp.Folders;

          int iCount = ff.Count;
          // Outlook collections are indexed from 1, so the loop runs from 1 through Count
          // inclusive.
          for (int i = 1; i <= iCount; i++)
          {
            Outlook.MAPIFolder fl = null;
            try
            {
              fl = ff[i];
              if (fl != null)
                storages.Add(new OutlookStorage(fl.EntryID, fl.Name));
            }
            finally
            {
              // Each folder is released as soon as its ID and name are copied, so no folder
              // reference outlives its loop pass.
              if (fl != null)
                Marshal.ReleaseComObject(fl);
              fl = null;
            }
          }
        }
      }
      finally
      {
        // Runs even after the early null return, when both references are still null and nothing
        // is released.
        if (nsp != null)
          Marshal.ReleaseComObject(nsp);
        nsp = null;
        if (ff != null)
          Marshal.ReleaseComObject(ff);
        ff = null;
      }

      return storages;
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.StorageList = new DevExpress.XtraEditors.CheckedListBoxControl();
      this.ScrollableCtrl = new DevExpress.XtraEditors.XtraScrollableControl();
      this.lCaption = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.StorageList)).BeginInit();
      this.ScrollableCtrl.SuspendLayout();
      this.SuspendLayout();
      // 
      // StorageList
      // 
      this.StorageList.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.StorageList.Appearance.Options.UseFont = true;
      this.StorageList.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      this.StorageList.CheckOnClick = true;
      this.StorageList.Location = new System.Drawing.Point(4, 23);
      this.StorageList.Name = "StorageList";
      this.StorageList.SelectionMode = System.Windows.Forms.SelectionMode.None;
      this.StorageList.Size = new System.Drawing.Size(254, 90);
      this.StorageList.TabIndex = 0;
      this.StorageList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.StorageList_ItemCheck);
      // 
      // ScrollableCtrl
      // 
      this.ScrollableCtrl.Appearance.BackColor = System.Drawing.Color.White;
      this.ScrollableCtrl.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.ScrollableCtrl.Appearance.Options.UseBackColor = true;
      this.ScrollableCtrl.Appearance.Options.UseFont = true;
      this.ScrollableCtrl.Controls.Add(this.lCaption);
      this.ScrollableCtrl.Controls.Add(this.StorageList);
      this.ScrollableCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ScrollableCtrl.Location = new System.Drawing.Point(0, 0);
      this.ScrollableCtrl.Name = "ScrollableCtrl";
      this.ScrollableCtrl.Size = new System.Drawing.Size(261, 117);
      this.ScrollableCtrl.TabIndex = 1;
      this.ScrollableCtrl.Paint += new System.Windows.Forms.PaintEventHandler(this.ScrollableCtrl_Paint);
      // 
      // lCaption
      // 
      this.lCaption.AutoSize = true;
      this.lCaption.BackColor = System.Drawing.Color.Transparent;
      this.lCaption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lCaption.ForeColor = System.Drawing.Color.White;
      this.lCaption.Location = new System.Drawing.Point(5, 4);
      this.lCaption.Name = "lCaption";
      this.lCaption.Size = new System.Drawing.Size(227, 14);
      this.lCaption.TabIndex = 1;
      this.lCaption.Text = "Choose the accounts you want to scan:";
      // 
      // PopupSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.ScrollableCtrl);
      this.Name = "PopupSettings";
      this.Size = new System.Drawing.Size(261, 117);
      ((System.ComponentModel.ISupportInitialize)(this.StorageList)).EndInit();
      this.ScrollableCtrl.ResumeLayout(false);
      this.ScrollableCtrl.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    private void ScrollableCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
      Color clr1 = Color.FromArgb(60, 63, 63);
      // Dark grey is the default, and only the NewYear edition switches to blue.
      if (this.Edition == Editions.NewYear)
        clr1 = Color.FromArgb(62, 118, 177);

      SolidBrush bruBackColor1 = new SolidBrush(clr1);
      e.Graphics.FillRectangle(bruBackColor1, e.ClipRectangle);
      if (bruBackColor1 != null)
        bruBackColor1.Dispose();
    }

    /// <summary>
    /// A ticked item removes the exclusion for its entry ID, which Fill stored as Value; unticked
    /// or indeterminate adds it. A negative index is ignored.
    /// </summary>
    private void StorageList_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
    {
      if (e.Index >= 0)
      {
        if (StorageList.Items[e.Index].CheckState == System.Windows.Forms.CheckState.Checked)
          AddinSettings.RemoveExcludedStorage(StorageList.Items[e.Index].Value.ToString());
        else
          AddinSettings.AddExcludedStorage(StorageList.Items[e.Index].Value.ToString());
      }
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

  }
}
