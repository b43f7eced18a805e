/*
 * Designer for OptionsTemplate: after base setup it makes the inner and bottom panels editable
 * child design surfaces, named "Panel" and "BPanel".
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace AddinExpress.AddIns.Templates
{
	class OptionsDesigner : ControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			OptionsTemplate formTemplate = component as OptionsTemplate;
			EnableDesignMode(formTemplate.InnerPanel, "Panel");
			EnableDesignMode(formTemplate.ButtomPanel, "BPanel");
		}
	}
}
