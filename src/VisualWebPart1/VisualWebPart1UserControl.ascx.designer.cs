namespace NotificationWebPart.VisualWebPart1
{
    public partial class VisualWebPart1UserControl
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DisplayDiv;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl copyRight;

        protected global::System.Web.UI.WebControls.Image imgObdanor;
    }
}
