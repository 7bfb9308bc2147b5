/*
 * Loads one NotificationInfo item, picked by the fourth token of the query string, into a modal
 * edit form and saves the edited values back to it. Page_Load fills the controls only on the first
 * request, so postbacks keep what the user changed. The image URL box decides what the picture
 * dropdown holds: when it is empty, the files of the Users image folder; otherwise only "Select",
 * which btnSave_Click stores as an empty Picture. Saving ends the response with a script that
 * reports the outcome and commits the popup.
 */
#region

using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

#endregion

namespace NotificationWebPart.Layouts.NotificationWebPart
{
    public partial class Edit : LayoutsPageBase
    {
        /// <summary>
        /// The page_ load.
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
                // The site and web opened here are disposed at the end of the block, while the
                // event handlers use the request's context web, which is not disposed.
                using (SPSite objSite = new SPSite(SPContext.Current.Site.Url))
                using (SPWeb objWeb = objSite.OpenWeb())
                {
                    if (!IsPostBack)
                    {
                        string queryString =
                                HttpContext.Current.Request.QueryString
                                                            .ToString();
                        // Splitting on both '=' and '&' turns a query string such as a=x&b=7 into
                        // a, x, b, 7, so index 3 is the value of the second parameter, which must
                        // be the item ID.
                        var requestItems = queryString.Split("=&".ToCharArray());
                        SPList employeeList = objWeb.Lists["NotificationInfo"];
                        SPListItem employeeItem = employeeList.GetItemById(Convert.ToInt32(requestItems[3]));
                        // A person field reads as "id;#name", so "12;#Display Name" splits on '#'
                        // into "12;" and "Display Name", and index 1 goes to the people picker.
                        var userName = Convert.ToString(employeeItem["Employee Name"]).Split("#".ToCharArray());
                        peEmployeeName.CommaSeparatedAccounts = userName[1];
                        dtDOB.SelectedDate = Convert.ToDateTime(employeeItem["DOB"]);
                        dtJoiningDate.SelectedDate = Convert.ToDateTime(employeeItem["Joining Date"]);
                        dtMarriageDate.SelectedDate =
                                Convert.ToDateTime(employeeItem["Marriage Date"]);
                        imgEmployee.ImageUrl = ufEmployeeImage.Text;
                        ufEmployeeImage.Text = Convert.ToString(employeeItem["EmployeeImage"]);
                        // With no image URL, the stored Picture goes first in the dropdown and the
                        // other folder files follow, skipping the stored one, so Items[0] previews
                        // the current picture and is the default selection.
                        if (String.IsNullOrEmpty(ufEmployeeImage.Text))
                        {
                            imgEmployee.ImageUrl = objWeb.Url + "/" + Convert.ToString(employeeItem["Picture"]);
                            drpPicture.Items.Add(Convert.ToString(employeeItem["Picture"]));
                            var path = Server.MapPath("~/_layouts/images/NotificationWebPart/Users/");
                            string[] files = Directory.GetFiles(path);
                            for (int i = 0; i < files.Length; i++)
                            {
                                string file = Path.GetFileName(files[i]);
                                if (file != Convert.ToString(employeeItem["Picture"]))
                                    drpPicture.Items.Add(file);
                            }
                            imgEmployee.ImageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" +
                                                       drpPicture.Items[0];
                        }
                        else
                        {
                            imgEmployee.ImageUrl = ufEmployeeImage.Text;
                            drpPicture.Items.Add("Select");
                        }
                    }
                }

                // Runs on every request, outside the first-load block, so the cancel button always
                // closes the dialog with a cancel result.
                btnCancel.Attributes.Add("onclick", "SP.UI.ModalDialog.commonModalDialogClose(SP.UI.DialogResult.cancel, 'results');");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The btn save_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var queryString = string.Empty;
            string mesg = string.Empty;
            // When validation fails, nothing is written and no script is sent, so the form renders
            // again.
            if (Page.IsValid)
            {
                try
                {
                    queryString =
                        HttpContext.Current.Request.QueryString.ToString();
                    var requestItems = queryString.Split("=&".ToCharArray());
                    SPWeb objWeb = SPContext.Current.Web;
                    // Only the first resolved account is used; SiteUsers throws for a login that
                    // is not a site user, which ends in the failure message.
                    string userName = peEmployeeName.Accounts[0].ToString();
                    objWeb.AllowUnsafeUpdates = true;
                    SPList employeeList = objWeb.Lists["NotificationInfo"];
                    SPListItem employeeItem = employeeList.GetItemById(Convert.ToInt32(requestItems[3]));
                    employeeItem["Employee Name"] = objWeb.SiteUsers[userName];
                    // The year check comes first: a date from an earlier year is stored, an empty
                    // picker clears DOB, and a non-empty date in the current or a later year
                    // leaves the stored DOB unchanged.
                    if (dtDOB.SelectedDate.Year < DateTime.Now.Year)
                        employeeItem["DOB"] = dtDOB.SelectedDate;
                    else if (dtDOB.IsDateEmpty)
                        employeeItem["DOB"] = null;
                    // Unlike DOB, both remaining dates are overwritten on every save, with null
                    // when the picker is empty.
                    if (!dtJoiningDate.IsDateEmpty)
                        employeeItem["Joining Date"] = dtJoiningDate.SelectedDate;
                    else
                        employeeItem["Joining Date"] = null;
                    if (!dtMarriageDate.IsDateEmpty)
                        employeeItem["Marriage Date"] = dtMarriageDate.SelectedDate;
                    else
                        employeeItem["Marriage Date"] = null;
                    // The URL text is saved even when empty, and View and the web part then fall
                    // back to the Picture file.
                    employeeItem["EmployeeImage"] = ufEmployeeImage.Text;
                    if (drpPicture.SelectedValue != "Select")
                        employeeItem["Picture"] = drpPicture.SelectedValue;
                    else
                        employeeItem["Picture"] = "";
                    employeeItem.Update();
                    mesg = "Item Updated";
                }
                catch
                {
                    mesg = "Failed to update Item";
                }
                finally
                {
                    // Runs after success and failure alike; the script alerts the message and
                    // commits the dialog, and Response.End stops the request so no page markup
                    // follows.
                    Response.Write("<script type='text/javascript'>alert('" + mesg + "');window.frameElement.commitPopup();</script>");
                    Response.Flush();
                    Response.End();
                }
            }
        }

        /// <summary>
        /// The drp picture_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void drpPicture_Click(object sender, EventArgs e)
        {
            // Rebuilds only the preview from the selected file name in the Users image folder; the
            // item is not touched until Save.
            SPWeb objWeb = SPContext.Current.Web;
            imgEmployee.ImageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" + drpPicture.SelectedValue;
        }

        /// <summary>
        /// The ufEmployeeImage_ text change.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void ufEmployeeImage_TextChange(object sender, EventArgs e)
        {

            // Clearing first keeps entries from piling up when the URL box changes repeatedly; an
            // empty URL then lists every folder file, and Items[0] needs at least one file there.
            drpPicture.Items.Clear();

            SPWeb objWeb = SPContext.Current.Web;
            if (String.IsNullOrEmpty(ufEmployeeImage.Text))
            {
                var path = Server.MapPath("~/_layouts/images/NotificationWebPart/Users/");
                string[] files = Directory.GetFiles(path);
                for (int i = 0; i < files.Length; i++)
                {
                    string file = Path.GetFileName(files[i]);
                    drpPicture.Items.Add(file);
                }
                imgEmployee.ImageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" +
                                           drpPicture.Items[0];
            }
            else
            {
                imgEmployee.ImageUrl = ufEmployeeImage.Text;
                drpPicture.Items.Add("Select");

            }
        }
    }
}
