/*
 * Adds a new NotificationInfo item from a modal form. On first load, the picture dropdown lists
 * the files of the Users image folder and the preview shows the first one. The image URL box
 * switches the dropdown between that list and a lone "Select" entry. Submitting stores the person,
 * the dates that pass their checks and the image choice, then writes a script that reports the
 * result and commits the popup.
 */
#region

using System;
using System.IO;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;

#endregion

namespace NotificationWebPart.Layouts.NotificationWebPart
{
    public partial class NotificationInfoInsert : LayoutsPageBase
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
                // Errors in this try, such as a missing or empty image folder when Items[0] is
                // read, are swallowed by the empty catch, and the cancel handler below is then not
                // attached.
                using (SPSite objSite = new SPSite(SPContext.Current.Site.Url))
                using (SPWeb objWeb = objSite.OpenWeb())
                {
                    if (!IsPostBack)
                    {
                        string path = Server.MapPath("~/_layouts/images/NotificationWebPart/Users/");
                        string[] files = Directory.GetFiles(path);
                        for (int i = 0; i < files.Length; i++)
                        {
                            string file = Path.GetFileName(files[i]);
                            drpPicture.Items.Add(file);
                        }
                        // A new dropdown selects its first item by default, so the preview matches
                        // what Submit will store.
                        imgEmployee.ImageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" +
                                               drpPicture.Items[0];
                    }
                }

                btnCancel.Attributes.Add("onclick", "SP.UI.ModalDialog.commonModalDialogClose(SP.UI.DialogResult.cancel, 'results');");
            }
            catch
            {
            }
        }

        /// <summary>
        /// The btn submit_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            SPWeb objWeb;
            string mesg = string.Empty;
            if (Page.IsValid)
            {
                try
                {
                    objWeb = SPContext.Current.Web;
                    // Only the first resolved account is used; SiteUsers throws "User cannot be
                    // found." for a login that is not a site user, and the catch turns that into
                    // its own message.
                    string userName = peEmployeeName.Accounts[0].ToString();
                    objWeb.AllowUnsafeUpdates = true;
                    SPList employeeList = objWeb.Lists["NotificationInfo"];
                    // Items.Add only creates the item in memory, and nothing is saved until
                    // Update.
                    SPListItem newItem = employeeList.Items.Add();
                    newItem["Employee Name"] = objWeb.SiteUsers[userName];
                    // A DOB is stored only when one is set and its year is earlier than the
                    // current year; a date this year or later leaves the field blank.
                    if (!dtDOB.IsDateEmpty && dtDOB.SelectedDate.Year < DateTime.Now.Year)
                        newItem["DOB"] = dtDOB.SelectedDate;
                    // Empty pickers are simply not written, so the new item's fields stay empty.
                    if (!dtJoiningDate.IsDateEmpty)
                        newItem["Joining Date"] = dtJoiningDate.SelectedDate;
                    if (!dtMarriageDate.IsDateEmpty)
                        newItem["Marriage Date"] =
                          dtMarriageDate.SelectedDate;
                    newItem["EmployeeImage"] = ufEmployeeImage.Text;
                    // "Select" appears only when an image URL is typed, so Picture is stored empty
                    // and readers use the URL instead.
                    if (drpPicture.SelectedValue != "Select")
                        newItem["Picture"] = drpPicture.SelectedValue;
                    else
                        newItem["Picture"] = "";
                    newItem.Update();
                    mesg = "Item added Successfully";
                }
                catch (Exception ex)
                {
                    // The match is on the exact message text, and any other text falls through to
                    // the general failure message.
                    if (ex.Message == "User cannot be found.")
                    {
                        mesg = "Item addition Failed.User is not added to any of the group in this site.Please add the user in any group first and then try again";
                    }
                    else
                    {
                        mesg = "Item addition Failed";
                    }
                }
                finally
                {
                    // Runs whether the add succeeded or not; Response.End stops the request so
                    // only the script reaches the dialog.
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

            // An empty URL lists all folder files and previews the first; otherwise the typed URL
            // is previewed and only "Select" remains.
            drpPicture.Items.Clear();
            SPWeb objWeb = SPContext.Current.Web;
            if (String.IsNullOrEmpty(ufEmployeeImage.Text))
            {
                string path = Server.MapPath("~/_layouts/images/NotificationWebPart/Users/");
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
