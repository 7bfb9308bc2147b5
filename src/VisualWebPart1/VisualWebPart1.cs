/*
 * Web part shell that loads the visual user control from its control-templates path when child
 * controls are created and adds it to its controls, hidden from the designer toolbox.
 */
namespace NotificationWebPart.VisualWebPart1
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls.WebParts;

    [ToolboxItemAttribute(false)]
    public class VisualWebPart1 : WebPart
    {
        private const string _ascxPath =
            @"~/_CONTROLTEMPLATES/NotificationWebPart/NotificationWebPart/VisualWebPart1UserControl.ascx";

        protected override void CreateChildControls()
        {
            Control control = this.Page.LoadControl(_ascxPath);
            this.Controls.Add(control);
        }
    }
}
