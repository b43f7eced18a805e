/*
 * Holds one process-wide wrapper around a live Outlook application object, created or replaced by
 * Initialize and read through Application. The constructor captures the UI culture, the major
 * version, the bitness and the process main window handle once. Version, Build, Path and
 * PathSeparator instead query the COM object through late binding on every read.
 * ProductServicePack matches the major version and build against a static table of known builds.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Globalization;
using Microsoft.Win32;
using Outlook = Microsoft.Office.Interop.Outlook;
using Office = Microsoft.Office.Core;

namespace AddinExpress.AddIns.Common.OL {
	public sealed class adxOutlookUtils {
		private sealed class HostServicePack {
			public OutlookVersion VersionMajorNumber { get; private set; }
			public int VersionBuildNumber { get; private set; }
			public string ServicePackName { get; private set; }

			public HostServicePack() {
			}

			public HostServicePack(OutlookVersion AVersionMajorNumber, int AVersionBuildNumber, string AServicePackName) {
				VersionMajorNumber = AVersionMajorNumber;
				VersionBuildNumber = AVersionBuildNumber;
				ServicePackName = AServicePackName;
			}
		}

		/// <summary>
		/// Entries are grouped by major version with builds ascending inside each group;
		/// ProductServicePack depends on this order because it scans backwards and takes the first
		/// match.
		/// </summary>
		private static HostServicePack[] arrHostServicepacks = new HostServicePack[] { 
			//				  Version Major Version Number      Build Version Number
			new HostServicePack( OutlookVersion.OUTLOOK_2000  ,  2720, ""    ), // 2000
			new HostServicePack( OutlookVersion.OUTLOOK_2000  ,  3821, "SR-1"), // SR-1
			new HostServicePack( OutlookVersion.OUTLOOK_2000  ,  4402, "SP-2"), // SP-2
			new HostServicePack( OutlookVersion.OUTLOOK_2000  ,  6926, "SP-3"), // SP-3
			new HostServicePack( OutlookVersion.OUTLOOK_2002  ,  2614, ""    ), // 2002
			new HostServicePack( OutlookVersion.OUTLOOK_2002  ,  3506, "SP1" ), // SP-1
			new HostServicePack( OutlookVersion.OUTLOOK_2002  ,  4302, "SP2" ), // SP-2
			new HostServicePack( OutlookVersion.OUTLOOK_2002  ,  6501, "SP3" ), // SP-3
			new HostServicePack( OutlookVersion.OUTLOOK_2003  ,  5612, ""    ), // 2003
			new HostServicePack( OutlookVersion.OUTLOOK_2003  ,  6355, "SP1" ), // SP-1
			new HostServicePack( OutlookVersion.OUTLOOK_2003  ,  6560, "SP2" ), // SP-2
			new HostServicePack( OutlookVersion.OUTLOOK_2003  ,  8169, "SP3" ), // SP-3
			new HostServicePack( OutlookVersion.OUTLOOK_2007  ,  4518, ""    ),
			new HostServicePack( OutlookVersion.OUTLOOK_2007  ,  6214, "SP1" ),
			new HostServicePack( OutlookVersion.OUTLOOK_2007  ,  6425, "SP2" ),
			new HostServicePack( OutlookVersion.OUTLOOK_2010  ,  0, ""  )
		};

		public const string VersionCollectionOL = "1.0";
	    public const string OUTLOOK_EXE_NAME = "Outlook.exe";
	    public const int ENGLISH_US_LCID = 1033;

	    private Outlook._Application _outlookApp;
	    private CultureInfo _outlookCulture;
	    private CultureInfo _englishCulture;
	    private OutlookVersion _appVersion;

	    public Outlook._Application outlookApp
	    {
	        get { return _outlookApp; }
	    }

	    public CultureInfo EnglishCulture {
		    get { return _englishCulture; }
	    }

		public CultureInfo outlookCulture 
		{
			get { return _outlookCulture;}
		}
		public bool Is64bit {get; private set;}
		public OutlookVersion appVersion
		{
			get {return _appVersion;}
		}


		private static adxOutlookUtils _Application = null;
		public static adxOutlookUtils Application
		{
			get{return _Application;}
		}
		
		private IntPtr mainWindowHandle;
		public IntPtr MainWindowHandle
		{
			get{return mainWindowHandle;}
			private set {mainWindowHandle = value;}
		}

		/// <summary>
		/// Returns the part of the enum name after the first underscore, e.g. OUTLOOK_2007 gives
		/// 2007; a name without an underscore gives an empty string.
		/// </summary>
		private static string VersionName(OutlookVersion appVersion)
		{
			string ret = string.Empty;
			string tmp = appVersion.ToString();
			int pos = tmp.IndexOf("_");
			if (pos >= 0)
				ret = tmp.Substring(pos + 1);						
			return ret;
		}

		private adxOutlookUtils(Outlook._Application AOutlookApplication) {
			_outlookApp = AOutlookApplication;
			_outlookCulture = new CultureInfo(_outlookApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDUI));
			_englishCulture = new CultureInfo(ENGLISH_US_LCID);
			string sVersion = Version;
  
			// Keeps the text before the first dot, e.g. 14.0.0.4760 becomes 14; a version string
			// with no dot makes Substring throw.
			sVersion = sVersion.Substring(0, sVersion.IndexOf("."));
			_appVersion = OutlookVersion.UNKNOWN;
			Type t = _appVersion.GetType();
			// Enum.Parse accepts a numeric string even when no member has that value, so the
			// IsDefined check maps such versions to UNKNOWN.
			_appVersion = (OutlookVersion)Enum.Parse(t, sVersion);
			if (!Enum.IsDefined(t, _appVersion))
				_appVersion = OutlookVersion.UNKNOWN;					
			Is64bit = false;
      
			if (_appVersion >= OutlookVersion.OUTLOOK_2010)
			{
				// The key path reuses the major number, e.g.
				// Software\Microsoft\Office\14.0\Outlook; a missing key leaves bitness empty and a
				// missing value defaults to x86, so both cases give Is64bit false.
				RegistryKey regkey = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\Microsoft\Office\{0}.0\Outlook", sVersion), false);
				string bitness = string.Empty;
				if (regkey != null)
				{
					bitness = (string) regkey.GetValue("Bitness", "x86");
					regkey.Close();
				}
				Is64bit = bitness == "x64";
			}
			MainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
		}
		
		public static void Initialize(Outlook._Application AOutlookApplication) {
			// A member call on the cached COM object throws InvalidComObjectException once its
			// wrapper has been released, and the instance is then rebuilt from the new argument;
			// otherwise the existing instance is kept and the argument is ignored.
			if (_Application != null) {
				try {
					int explorerHandle = _Application.outlookApp.ActiveExplorer().GetHashCode();
				}
				catch (InvalidComObjectException) {
					// the existing application is outdated
					_Application = null;
				}
			}
			if (_Application == null)
				_Application = new adxOutlookUtils(AOutlookApplication);
		}

		public string ProductName {
			get { return _outlookApp.Name + " " + VersionName(appVersion); }
		}

		public string ProductVersion {
			// Joins Path, PathSeparator and Outlook.exe into the executable path and reads
			// ProductVersion from that file's version resource.
			get { return FileVersionInfo.GetVersionInfo(Path + PathSeparator + OUTLOOK_EXE_NAME).ProductVersion; }
		}

		public string ProductServicePack {
			get {
				OutlookVersion nMajorVersion = appVersion;
				int nBuildVersion = Build;

				string sReturn = string.Empty;
				// Example: major OUTLOOK_2003 with build 6600 skips the later groups and SP3
				// (8169), then matches SP2 (6560). The OUTLOOK_2010 entry has build 0, so every
				// 2010 build yields an empty name, as does a version absent from the table.
				for (int i = arrHostServicepacks.GetUpperBound(0); i >= arrHostServicepacks.GetLowerBound(0); i--) {
					if ((arrHostServicepacks[i].VersionMajorNumber == nMajorVersion) && (nBuildVersion >= arrHostServicepacks[i].VersionBuildNumber)) {
						sReturn = arrHostServicepacks[i].ServicePackName;
						break;
					}
				}

				return sReturn;
			}
		}

		public string Version {
			get { return (string)_outlookApp.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, _outlookApp, null, _outlookCulture); }
		}

		public int Build {
			get {
				string sBuild = (string)_outlookApp.GetType().InvokeMember("Build", BindingFlags.GetProperty, null, _outlookApp, null, _outlookCulture);

				// Drops everything up to each dot in turn so only the last segment remains, e.g.
				// 12.0.6425 becomes 6425; a non-numeric remainder makes Convert.ToInt32 throw.
				while (sBuild.IndexOf(".") >=0 )
					sBuild = sBuild.Remove(0, sBuild.IndexOf(".") + 1);
				return Convert.ToInt32(sBuild);
			}
		}

		public string Path {
			get { return (string)_outlookApp.GetType().InvokeMember("Path", BindingFlags.GetProperty, null, _outlookApp, null, _outlookCulture); }
		}

		public string PathSeparator {
			get { return (string)_outlookApp.GetType().InvokeMember("PathSeparator", BindingFlags.GetProperty, null, _outlookApp, null, _outlookCulture); }
		}
	}
}
