namespace NotificationWebPart.Layouts.NotificationWebPart
{
    public partial class View
    {
        protected global::System.Web.UI.WebControls.Label lblEmployeeName;

        protected global::System.Web.UI.WebControls.Label lblBirthdayDate;

        protected global::System.Web.UI.WebControls.Label lblJoiningDate;

        protected global::System.Web.UI.WebControls.Label lblMarriageDate;

        protected global::System.Web.UI.WebControls.Label lblEmployeeImageUrl;

        protected global::System.Web.UI.WebControls.Image imgDrop;

        protected global::System.Web.UI.WebControls.Label lblPicture;

        protected global::System.Web.UI.WebControls.Button btnOK;
    }
}
