using System.Windows.Forms;

namespace AddinExpress.AddIns.olImportantMail
{
    public class ImportantPopup : Form
    {
        private ImportantTasks Tasks;

        internal void SetTasks(ImportantTasks tasks)
        {
            Tasks = tasks;
        }
    }
}
