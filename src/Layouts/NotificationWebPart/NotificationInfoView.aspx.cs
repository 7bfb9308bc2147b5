/*
 * Shows one NotificationInfo item, picked by the fourth query-string token, as read-only labels in
 * a modal dialog. Dates appear only when their fields hold a value. The picture is the stored
 * image URL or, when that is empty, the stored file in the Users image folder. Any exception is
 * swallowed, leaving whatever was filled so far.
 */
#region

using System;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

#endregion

namespace NotificationWebPart.Layouts.NotificationWebPart
{
    public partial class View : LayoutsPageBase
    {
        /// <summary>
        /// Page_Load method.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                using (SPSite objSite = new SPSite(SPContext.Current.Site.Url))
                {
                    using (SPWeb objWeb = objSite.OpenWeb())
                    {
                        if (!IsPostBack)
                        {
                            string queryString =
                                    HttpContext.Current.Request.QueryString
                                                                .ToString();
                            // For a=x&b=7 the split gives a, x, b, 7, and index 3 is taken as the
                            // item ID.
                            var requestItems = queryString.Split("=&".ToCharArray());
                            SPList employeeList = objWeb.Lists["NotificationInfo"];
                            SPListItem employeeItem = employeeList.GetItemById(Convert.ToInt32(requestItems[3]));
                            // "12;#Display Name" split on '#' gives "12;" and "Display Name", and
                            // index 1 is shown.
                            var userName = Convert.ToString(employeeItem["Employee Name"]).Split("#".ToCharArray());
                            lblEmployeeName.Text = userName[1];
                            // Each date is checked as text first, because Convert.ToDateTime of an
                            // empty value gives 1 January of year 1 instead of leaving the label
                            // blank; ToShortDateString uses the current culture's format.
                            if (!string.IsNullOrEmpty(Convert.ToString(employeeItem["DOB"])))
                                lblBirthdayDate.Text =
                                    Convert.ToDateTime(employeeItem["DOB"]).ToShortDateString();
                            if (!string.IsNullOrEmpty(Convert.ToString(employeeItem["Joining Date"])))
                                lblJoiningDate.Text =
                                    Convert.ToDateTime(employeeItem["Joining Date"]).ToShortDateString();
                            if (!string.IsNullOrEmpty(Convert.ToString(employeeItem["Marriage Date"])))
                                lblMarriageDate.Text =
                                    Convert.ToDateTime(employeeItem["Marriage Date"]).ToShortDateString();
                            lblEmployeeImageUrl.Text = Convert.ToString(employeeItem["EmployeeImage"]);
                            lblPicture.Text = Convert.ToString(employeeItem["Picture"]);
                            // An external image URL takes precedence over the folder picture.
                            if (string.IsNullOrEmpty(lblEmployeeImageUrl.Text))
                            {
                                imgDrop.ImageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" + lblPicture.Text;
                            }
                            else
                            {
                                imgDrop.ImageUrl = lblEmployeeImageUrl.Text;
                            }
                        }
                    }
                    // Attached on every request unless an earlier step threw, it closes the dialog
                    // on the client with a cancel result.
                    btnOK.Attributes.Add("onclick", "SP.UI.ModalDialog.commonModalDialogClose(SP.UI.DialogResult.cancel, 'results');");
                }
            }
            catch
            {
            }
        }
    }
}
