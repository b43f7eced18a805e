using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
	public class aboutForm : Form
	{
		private RegistratorInfo Info;

		public aboutForm(RegistratorInfo info)
		{
			Info = info;
		}
	}
}
