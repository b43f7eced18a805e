/*
 * Declares progress-reporting types: a marshalable parameter record, control commands and callback
 * signatures for updating a progress display.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.Templates
{
	public struct ProgressValueParams
	{
		/// <summary>
		/// Marshaled as a fixed inline buffer of 60 characters including the terminator, so longer
		/// text is truncated.
		/// </summary>
		[ MarshalAs(UnmanagedType.ByValTStr, SizeConst=60)]public string Text;
		public int MaxValue;
		public int Position;
	}

    public enum ProgressCommand
    {
        cmdNone = 0,
        cmdParamChanged = 1,
        cmdTerminateThread = 2
    }
    public delegate void ProgressMethod(ProgressValueArgs e);
    public delegate void SetProgressValue(int pValue, int maxValue);
}
