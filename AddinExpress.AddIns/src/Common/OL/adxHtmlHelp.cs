/*
 * Opens a compiled help file, or a topic inside it, by starting the hh process with the quoted
 * path as its only argument.
 */
using System;

namespace AddinExpress.AddIns.Common.OL {	
	/// <summary> adxHtmlHelp </summary>
	public static class adxHtmlHelp {
		/// <summary> ShowHelp </summary>
		public static void ShowHelp(string helpFile) {
			ShowHelp(helpFile, string.Empty);
		}

		/// <summary> ShowHelp </summary>
		public static void ShowHelp(string helpFile, string helpTopic) {
			// Example: file a.chm with topic b.htm gives the argument "a.chm::b.htm"; an empty or
			// null topic passes the file path alone.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() {
				Verb = "open",
				FileName = "hh",
				Arguments = "\"" + (String.IsNullOrEmpty(helpTopic) ? helpFile : helpFile + "::" + helpTopic) + "\"",
				UseShellExecute = false,
				WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal
			});
		}
	}
}
