/*
 * Returns the directory of the executing assembly's file, taken from its CodeBase URI with escapes
 * such as %20 decoded back into plain path characters.
 */
using System;
using System.IO;
using System.Reflection;

namespace AddinExpress.AddIns.Common.OL {
	public class adxUtils {
		/// <summary>
		/// The directory from where assembly is executing.
		/// </summary>
		public static string GetAppDirectory() {
			string ret = String.Empty;
			Assembly a = Assembly.GetExecutingAssembly();
			UriBuilder uri = new UriBuilder(a.CodeBase);
			string path = System.Uri.UnescapeDataString(uri.Path);
			ret = Path.GetDirectoryName(path); 
			return ret;
		}
	}
}
