namespace NotificationWebPart.Layouts.NotificationWebPart
{
    public partial class NotificationInfoInsert
    {
        protected global::Microsoft.SharePoint.WebControls.PeopleEditor peEmployeeName;

        protected global::Microsoft.SharePoint.WebControls.DateTimeControl dtDOB;

        protected global::Microsoft.SharePoint.WebControls.DateTimeControl dtJoiningDate;

        protected global::Microsoft.SharePoint.WebControls.DateTimeControl dtMarriageDate;

        protected global::Microsoft.SharePoint.WebControls.InputFormTextBox ufEmployeeImage;

        protected global::System.Web.UI.WebControls.Image imgEmployee;

        protected global::System.Web.UI.WebControls.DropDownList drpPicture;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
