/*
 * Static helpers the add-in uses around Outlook's object model and Win32. Mail lookups go through
 * the MAPI namespace of the running add-in instance. An entry ID becomes a MailItem, from which
 * the folder path or the sender's SMTP address is read, and each COM object fetched on the way is
 * released in a finally block. Host details (version, product name, UI language pack, install
 * culture), the assembly version and the OS are packed into a mailto link, which the About dialog
 * receives together with the help file path and the version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;
using ADXTemplates = AddinExpress.AddIns.Templates;
using AddinExpress.Shared.Registry;
using AddinExpress.AddIns.Common.Iexplorer;
using AddinExpress.AddIns.Common.OL;


namespace AddinExpress.AddIns.olImportantMail
{
	/// <summary>
	/// Holds no state; every member is static and reaches Outlook through
	/// AddinModule.CurrentInstance.
	/// </summary>
	internal class Utils
	{
	  /// <summary>
	  /// Win32 imports for building cursor handles from raw resource bytes; DestroyIcon is internal
	  /// so callers can free a handle that GetCursor returned.
	  /// </summary>
	  [DllImport("user32.dll", EntryPoint = "CreateIconFromResource")] 
	  private static extern System.IntPtr 
		CreateIconFromResource( 
		  [MarshalAs(UnmanagedType.LPArray)] byte[] presbits, 
		  uint dwResSize, 
		  [MarshalAs(UnmanagedType.Bool)] bool fIcon, 
		  uint dwVer);
	  [DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")] 
	  private static extern System.IntPtr 
		LoadCursorFromFile(string str);
	  [DllImport("user32.dll", EntryPoint = "DestroyIcon")] 
	  internal static extern int 
		DestroyIcon(System.IntPtr hIcon);		
	  internal static System.IntPtr
		GetCursor(byte[] resource)
	  {
		// Asks Windows to build a cursor (fIcon false) from the whole byte array. A failed call
		// comes back as IntPtr.Zero, so callers must check for it and free any nonzero handle with
		// DestroyIcon.
		System.IntPtr hIcon = System.IntPtr.Zero;
		hIcon = CreateIconFromResource(resource, (uint)(resource.Length), false, 0x00030000);
		if (hIcon != System.IntPtr.Zero)
		{
		  return hIcon;
		}
		return System.IntPtr.Zero;
	  }     
	  
       
      /// <summary>
      /// Determine if it's run under WindowsNT-like platform
      /// </summary>
      internal static bool IsWindowsNT()
      {
        OperatingSystem osInfo = Environment.OSVersion;
        // Only the Win32Windows platform id counts as non-NT; every other value, Win32NT included,
        // yields true.
        if (osInfo.Platform == PlatformID.Win32Windows)
        {
          return false;
        }
        osInfo = null;
        return true;
      }
      internal static int GetSizeFromDpiInt(int DpiX, int BaseSize)
      {
        // Scales a size meant for 96 DPI, e.g. DpiX 144 and BaseSize 16 give 16 * 1.5 = 24;
        // Convert.ToInt32 rounds halves to even, so DpiX 120 and BaseSize 10 give 12.5, which
        // becomes 12.
        float res = BaseSize * (DpiX / 96F);
        return Convert.ToInt32(res);
      }
      internal static Microsoft.Office.Interop.Outlook.MailItem GetMailItemFromEntryID(string EntryID)
      {
          Microsoft.Office.Interop.Outlook.MailItem result = null;
          Microsoft.Office.Interop.Outlook.NameSpace ns = null;
          // Returns null for a null or empty ID, for an item that is not a MailItem, and when the
          // lookup throws, since every exception is swallowed; the namespace is released, but the
          // returned MailItem is the caller's to release.
          if (EntryID != null && EntryID != string.Empty)
          {
              try
              {
                  ns = AddinModule.CurrentInstance.OutlookApp.GetNamespace("MAPI");
                  if (ns != null)
                  {
                      // No store ID is passed; the as cast turns any non-mail item into null
                      // instead of throwing.
                      result = ns.GetItemFromID(EntryID, null) as Microsoft.Office.Interop.Outlook.MailItem;
                  }
              }
              catch
              {
                  result = null;
              }
              finally
              {
                  if (ns != null)
                      System.Runtime.InteropServices.Marshal.ReleaseComObject(ns);
                  ns = null;
              }
          }
          return result;
      }

      internal static string GetMailItemFolderName(string EntryID)
      {
          string result = string.Empty;
          Microsoft.Office.Interop.Outlook.MailItem mItem = null;
          Microsoft.Office.Interop.Outlook.MAPIFolder folder =  null;
          try
          {   
              // Empty is returned when the item can't be found or its parent isn't a MAPIFolder.
              mItem = GetMailItemFromEntryID(EntryID);
              if (mItem != null)
              {
                  folder = mItem.Parent as Microsoft.Office.Interop.Outlook.MAPIFolder;
                  if (folder != null)
                  {
                      result = folder.FolderPath;
                  }
              }
          }
          finally
          {
              if (mItem != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(mItem);
              mItem = null;
              if (folder != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(folder);
              mItem = null;
          }
          if (!string.IsNullOrEmpty(result))
          {
              // FolderPath begins with two backslashes before the store name, so removing every
              // double backslash turns e.g. \\Personal Folders\Inbox into Personal Folders\Inbox
              // while single separators stay.
              result = result.Replace("\\\\", "");
          }
          return result;
      }

      internal static string GetSenderSMTPAddress(Microsoft.Office.Interop.Outlook.MailItem MailItem, out bool IsExchange)
      {
          Microsoft.Office.Interop.Outlook.MailItem tmpMailItem = null;
          Microsoft.Office.Interop.Outlook.NameSpace ns = null;
          Microsoft.Office.Interop.Outlook.Recipient recipient = null;
          Microsoft.Office.Interop.Outlook.AddressEntry addEntry = null;
          string result = string.Empty;
          // Hosts below major version 11, and items that are not mail items, get an empty string
          // with IsExchange false; properties are read by late binding through InvokeMember, and
          // exceptions are not caught here.
          IsExchange = false;
          try
          {
              if (MailItem != null && AddinModule.CurrentInstance.HostMajorVersion >= 11)
              {
                  string senderMailAddrType = MailItem.GetType().InvokeMember("SenderEmailType",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      MailItem,
                      new object[] { }).ToString();
                  // For an EX sender, SenderEmailAddress holds an Exchange address rather than
                  // SMTP, so it is resolved through a recipient's AddressEntry.
                  if (senderMailAddrType == "EX")
                  {
                      IsExchange = true;
                      string senderAddr = MailItem.GetType().InvokeMember("SenderEmailAddress",
                          System.Reflection.BindingFlags.GetProperty,
                          null,
                          MailItem,
                          new object[] { }).ToString();                      
                      ns = AddinModule.CurrentInstance.OutlookApp.GetNamespace("MAPI");
                      if (ns != null)
                      {
                          recipient = ns.CreateRecipient(senderAddr);
                          if (recipient != null)
                          {
                              addEntry = recipient.AddressEntry;
                              if (addEntry != null)
                              {
                                  // Major version 14 and later ask
                                  // MAPIFunctions.GetSMTPAddressViaOutlookObjectModel; older hosts
                                  // read a MAPI property of the entry's MAPIOBJECT through
                                  // GetMAPIProp.
                                  if (AddinModule.CurrentInstance.HostMajorVersion >= 14)
                                  {
                                      result = MAPIFunctions.GetSMTPAddressViaOutlookObjectModel(addEntry);
                                  }
                                  else
                                  {
                                      result = MAPIFunctions.GetMAPIProp(addEntry.MAPIOBJECT, MAPI.PR_SMTP_ADDRESS);
                                  }
                              }
                          }
                      }
                  }
                  else
                  {
                      // Non-Exchange senders already carry their address in SenderEmailAddress.
                      result = MailItem.GetType().InvokeMember("SenderEmailAddress",
                         System.Reflection.BindingFlags.GetProperty,
                         null,
                         MailItem,
                         new object[] { }).ToString();
                  }
              }
              else
              {
                  return result;
              }

          }
          finally
          {
              // Releases each COM object fetched here; the MailItem passed in belongs to the
              // caller and is left alone.
              if (addEntry != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(addEntry);
              addEntry = null;
              if (tmpMailItem != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(tmpMailItem);
              tmpMailItem = null;
              if (ns != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(ns);
              ns = null;
              if (recipient != null)
                  System.Runtime.InteropServices.Marshal.ReleaseComObject(recipient);
              recipient = null;
          }
          return result;
      }

      internal static string Version
      {
          get
          {
              // Late-bound read of the Application's Version string; empty when no Outlook
              // application is attached.
              if (AddinModule.CurrentInstance.OutlookApp != null)
                  return Convert.ToString(AddinModule.CurrentInstance.OutlookApp.GetType().InvokeMember("Version",
                      System.Reflection.BindingFlags.GetProperty,
                      null,
                      AddinModule.CurrentInstance.OutlookApp,
                      new object[] { }));
              return string.Empty;
          }
      }
      internal static string VersionName()
      {
          string s = Version;
          // Keeps the part before the first dot, e.g. "15.0.0.1234" gives "15", which Enum.Parse
          // reads as a numeric OutlookVersion value; a number with no matching member falls back
          // to 0.
          s = s.Substring(0, s.IndexOf("."));
          OutlookVersion outlookVersion = 0;
          Type t = outlookVersion.GetType();
          outlookVersion = (OutlookVersion)Enum.Parse(t, s);
          if (!Enum.IsDefined(t, outlookVersion))
          {
              outlookVersion = (OutlookVersion)0;
          }
          string ver = outlookVersion.ToString();
          string result = string.Empty;
          // The member name's text after its first underscore becomes the result; a name without
          // an underscore gives an empty string.
          int i = ver.IndexOf("_");
          if (i >= 0)
          {
              result = ver.Substring(i + 1);
          }
          return result;
      }

      internal static string ProductName
      {
          get
          {
              if (AddinModule.CurrentInstance.OutlookApp != null)
                  return AddinModule.CurrentInstance.OutlookApp.Name + " " + VersionName();
              return string.Empty;
          }
      }

      internal static string getLanguageID()
      {
          string result = string.Empty;
          if (AddinModule.CurrentInstance.OutlookApp != null)
          {
              // Yields "MUI Pack " when the UI language differs from the install language; the
              // trailing space lets it sit right before "Locale - " in the support mail body.
              result = AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDUI) !=   
                  AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall) ?
                  "MUI Pack " :   string.Empty;
          }
          return result;
      }

      internal static string GetCulture()
      {

          CultureInfo outlookCultureInfo = null;
          if (AddinModule.CurrentInstance.OutlookApp != null)
              outlookCultureInfo = new CultureInfo(AddinModule.CurrentInstance.OutlookApp.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall));
          return outlookCultureInfo.EnglishName;

      }

      internal static string GenerateSupportMail()
      {
          string supportMail = string.Empty;
          Assembly assembly = Assembly.GetExecutingAssembly();
          string assemblyVersion = assembly.GetName().Version.ToString();
          // Consts.RegSuffixes is always looked up with true here, so subject and body carry the
          // same suffix after the assembly version.
          bool regFlag = true;
          string mailtoFormat = @"mailto:{0}?subject={1}&body={2}";
          string To = "support@vendor.example";
          string Subject = Uri.EscapeUriString(string.Format("{0} version {1}/{2}", "Important Mail Alert for Microsoft Outlook", assemblyVersion + Consts.RegSuffixes[regFlag], Utils.Version));
          // Placeholders: {0} title, {1} version with suffix, {2} product name, {3} " 64-bit" when
          // the process is 64-bit, {4} host version, {5} always empty, {6} MUI marker, {7} install
          // culture, {8} OS version string, {9} English name of the user's default locale.
          string Body = "{0} ({1})\n{2}{3} ({4}) {5}, {6}Locale - {7}\n{8}, User locale - {9}";
          object[] _args = new object[]{"Important Mail Alert for Microsoft Outlook", 
              assemblyVersion + (Consts.RegSuffixes[regFlag]), 
              ProductName,
              ((IntPtr.Size == 8) ? (" 64-bit") : (string.Empty)),
              Utils.Version,
              string.Empty, 
              getLanguageID(),
              GetCulture(),
              Environment.OSVersion.VersionString,
              new CultureInfo(AddinExpress.AddIns.Common.WinAPI.WinAPI.GetUserDefaultLCID()).EnglishName    
          };
          // Subject and body are escaped separately so their spaces and newlines survive inside
          // the mailto query, while the format string's own ? and & stay literal.
          supportMail = string.Format(mailtoFormat, To, 
              Subject, 
              Uri.EscapeUriString(string.Format(Body, _args)));

          return supportMail;
      }

      internal static string GetAppVersion()
      {
          Assembly assembly = Assembly.GetExecutingAssembly();
          Version appVersion;
          string _appVersion;
          appVersion = assembly.GetName().Version;
          // Formats all four version parts, e.g. 3.1.0.245.
          _appVersion = String.Format("{0}.{1}.{2}.{3}",
              appVersion.Major,
              appVersion.Minor,
              appVersion.Build,
              appVersion.Revision);
          return _appVersion;
      }

	  internal static DialogResult ShowAboutForm(DevExpress.XtraBars.BarItemVisibility Support)
	  {
		  // Shorthand for a dialog that is not a first start, so it opens without TopMost.
		  return ShowAboutForm(Support, false);
	  }
      
      internal static string HelpPath 
      {
          get
          {
              string helpPath = adxUtils.GetAppDirectory();
              return Path.Combine(helpPath, "help.chm");
          }
      }

      internal static DialogResult ShowAboutForm(DevExpress.XtraBars.BarItemVisibility Support, bool FirstStart)
      {
          string helpFile = HelpPath;
          // Packs the title, the support mailto link, two site links, the version string and the
          // help path into RegistratorInfo for the About form.
          ADXTemplates.RegistratorInfo registratorInfo = new ADXTemplates.RegistratorInfo    
              ("".Length > 0 ? "Important Mail Alert for Microsoft Outlook ()" : "Important Mail Alert for Microsoft Outlook",
              GenerateSupportMail(),
              "http://www.vendor.example/outlook-email-alert/index.php?r1=visitsite&r2=ol-important-mail&r3=about", 
              "http://www.vendor.example//index.php", 
              Utils.GetAppVersion(), 
              helpFile);
          ADXTemplates.aboutForm _aboutForm = new ADXTemplates.aboutForm(registratorInfo);
          // On first start the dialog is kept on top so it is not hidden behind other windows.
          if (FirstStart)
          {
              _aboutForm.TopMost = true;
          }
          else
          {
              _aboutForm.TopMost = false;
          }
          // Shown modally; the caller gets the form's DialogResult once it closes.
          DialogResult  dlgResult = _aboutForm.ShowDialog();
          _aboutForm.Dispose();
          _aboutForm = null;
          return dlgResult;
      }

	}
}
