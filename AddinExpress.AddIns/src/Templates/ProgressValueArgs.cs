using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
	public class ProgressValueArgs : EventArgs, IDisposable
	{
		public object DataObj;

		internal ProgressValueArgs(ProgressForm AOwner)
		{
			this.owner = AOwner;
		}
		public ProgressValueArgs()
		{

		}

		public int position;
		public int maxValue;

		/// <summary>
		/// Returns or sets maximum value of the progress
		/// </summary>
		public int MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				this.maxValue = value;
				this.position = 0;
				if (owner != null)
				{
					owner.SetProgressValue(this.position, this.maxValue);
				}
				else
				{
					SendParam();
				}
			}
		}

		private string text = string.Empty;

		/// <summary>
		/// Returns or sets the text below the progress bar.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				if (owner != null)
				{
					this.owner.lblHint.Text = this.text;
				}
				else
				{
					SendParam();
				}
			}
		}

		private ProgressForm owner;

		private void SendParam()
		{
			if (ProgressForm.CurrentHandle != IntPtr.Zero)
			{
				ProgressValueParams pvp = new ProgressValueParams();
				pvp.Position = this.position;
				pvp.MaxValue = this.maxValue;
				pvp.Text = this.text;
				IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(pvp));
				Marshal.StructureToPtr(pvp, ptr, false);
				ProgressForm.MsgProgressCommand.PostMessage(ProgressForm.CurrentHandle, (IntPtr)ProgressCommand.cmdParamChanged, ptr);
			}
		}

		public bool Cancel
		{
			get
			{
				return ProgressForm.Cancel;
			}
		}
		public void UpdatePosition()
		{
			// you have to increment the position by one after UpdatePosition method has been called 

			if (this.owner != null)
			{
				this.owner.SetProgressValue(this.position, this.maxValue);
			}
			else
			{
				SendParam();
			}

			position++;
		}


		/// <summary>
		/// Updates the current position value.
		/// </summary>
		/// <param name="aPosition">Current position value.</param>
		public void UpdatePosition(int aPosition)
		{
			// don't increment the position after UpdatePosition method has been called 

			this.position = aPosition;
			if (aPosition > this.maxValue)
			{
				position = this.maxValue;
			}

			if (this.owner != null)
			{
				this.owner.SetProgressValue(this.position, this.maxValue);
			}
			else
			{
				SendParam();
			}
		}

		void IDisposable.Dispose()
		{
		}
	}
}
