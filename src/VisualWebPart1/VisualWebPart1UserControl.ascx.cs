/*
 * Builds today's notification list for the web part. Page_Load reads every NotificationInfo item
 * and keeps those whose DOB, Joining Date or Marriage Date falls on today's day and month. For
 * each match, it calls CollectData, which either appends a greeting row for the current user to a
 * shared string or adds a row to one of three per-event tables. The tables are merged into one and
 * rendered as HTML rows in DisplayDiv, with the greeting rows on top. The shared fields are filled
 * during the loop and read only after it, so the columns must exist before CollectData runs.
 */
#region

using System;
using System.Data;
using System.Linq;
using System.Web;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

#endregion

namespace NotificationWebPart.VisualWebPart1
{
    public partial class VisualWebPart1UserControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// The three tables hold birthday, joining and marriage rows; CollectData adds to whichever
        /// table Page_Load passes, and they are merged for display afterwards.
        /// </summary>
        private DataTable dtBirthday = new DataTable();
        private DataTable dtJoining = new DataTable();
        private DataTable dtAnniversary = new DataTable();
        /// <summary>
        /// HTML greeting rows for the current user, built by CollectData instead of table rows and
        /// placed above all other rows.
        /// </summary>
        private string logedInUserData = string.Empty;
        /// <summary>
        /// Set by CollectData when any of today's entries belongs to the current user, so the "no
        /// notification" message is not shown even if no other rows exist.
        /// </summary>
        private bool logedInUserFlag = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Set before the try, so it is shown even when the list cannot be read.
            copyRight.InnerText = "copyright © Obdanor Solutions. All rights reserved.";
            try
            {
                using (SPSite objSite = new SPSite(SPContext.Current.Site.Url))
                using (SPWeb objWeb = objSite.OpenWeb())
                {
                    string loggedInUserName = string.Empty;
                    DataTable finalData;
                    string imageUrl = string.Empty;
                    SPList employeeList = null;
                    SPListItem item = null;
                    String emailId = string.Empty;
                    var employeeRows = string.Empty;
                    var EmployeeImage = string.Empty;
                    // The display name, compared later with the name taken from each item's person
                    // field.
                    loggedInUserName = objWeb.CurrentUser.Name;
                    employeeList = objWeb.Lists["NotificationInfo"];
                    // Convert.ToDateTime of an empty field gives 1 January of year 1, so on 1
                    // January an item with an empty date is still selected here; the null checks
                    // below keep such fields from producing entries.
                    var todaysItems = from olistItem in employeeList.Items.Cast<SPListItem>()
                                where (Convert.ToDateTime(olistItem["DOB"]).Day == DateTime.Now.Day &&
                                       Convert.ToDateTime(olistItem["DOB"]).Month == DateTime.Now.Month) ||
                                      (Convert.ToDateTime(olistItem["Joining Date"]).Day == DateTime.Now.Day &&
                                       Convert.ToDateTime(olistItem["Joining Date"]).Month == DateTime.Now.Month) ||
                                      (Convert.ToDateTime(olistItem["Marriage Date"]).Day == DateTime.Now.Day &&
                                       Convert.ToDateTime(olistItem["Marriage Date"]).Month == DateTime.Now.Month)
                                select olistItem;
                    finalData = new DataTable();
                    // Each table gets its own DataColumn objects because a column can belong to
                    // only one DataTable; all four end up with the same three string columns, so
                    // the merges below line up by name.
                    DataColumn birthdayColumn = new DataColumn("ImageUrl", Type.GetType("System.String"));
                    DataColumn joiningColumn = new DataColumn("ImageUrl", Type.GetType("System.String"));
                    DataColumn anniversaryColumn = new DataColumn("ImageUrl", Type.GetType("System.String"));
                    DataColumn finalColumn = new DataColumn("ImageUrl", Type.GetType("System.String"));
                    dtBirthday.Columns.Add(birthdayColumn);
                    dtJoining.Columns.Add(joiningColumn);
                    dtAnniversary.Columns.Add(anniversaryColumn);
                    finalData.Columns.Add(finalColumn);
                    birthdayColumn = new DataColumn("CustomMessage", Type.GetType("System.String"));
                    joiningColumn = new DataColumn("CustomMessage", Type.GetType("System.String"));
                    anniversaryColumn = new DataColumn("CustomMessage", Type.GetType("System.String"));
                    finalColumn = new DataColumn("CustomMessage", Type.GetType("System.String"));
                    dtBirthday.Columns.Add(birthdayColumn);
                    dtJoining.Columns.Add(joiningColumn);
                    dtAnniversary.Columns.Add(anniversaryColumn);
                    finalData.Columns.Add(finalColumn);

                    birthdayColumn = new DataColumn("BackgroundImageUrl", Type.GetType("System.String"));
                    joiningColumn = new DataColumn("BackgroundImageUrl", Type.GetType("System.String"));
                    anniversaryColumn = new DataColumn("BackgroundImageUrl", Type.GetType("System.String"));
                    finalColumn = new DataColumn("BackgroundImageUrl", Type.GetType("System.String"));
                    dtBirthday.Columns.Add(birthdayColumn);
                    dtJoining.Columns.Add(joiningColumn);
                    dtAnniversary.Columns.Add(anniversaryColumn);
                    finalData.Columns.Add(finalColumn);
                    for (int i = 0; i < todaysItems.Count(); i++)
                    {
                        item = todaysItems.ElementAt(i);
                        // Splitting on ';' and '#' separately turns "12;#Display Name" into "12",
                        // "" and "Display Name", so index 2 is the display name.
                        var employeeDetail = Convert.ToString(item["Employee Name"]).Split(";#".ToCharArray());
                        // Looks the name up as a user across all principal sources; when nothing
                        // resolves, emailId stays empty and the mail link carries no address.
                        var employee = SPUtility.ResolvePrincipal(
                          objWeb, employeeDetail[2],
              SPPrincipalType.User, SPPrincipalSource.All, null, false);
                        emailId = string.Empty;
                        if (employee != null)
                        {
                            emailId = employee.Email;
                        }
                        // Image priority is the stored image URL, then the Picture file in the
                        // Users folder, then a no-photograph placeholder when Picture is empty.
                        imageUrl = objWeb.Url + "/_layouts/images/NotificationWebPart/Users/" +
                                                   Convert.ToString(item["Picture"]);
                        EmployeeImage = Convert.ToString(item["EmployeeImage"]);
                        if (!String.IsNullOrEmpty(EmployeeImage))
                        {
                            imageUrl = EmployeeImage;
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(Convert.ToString(item["Picture"])))
                            {
                                imageUrl = objWeb.Url +
                                                        "/_LAYOUTS/Images/NotificationWebPart/WebPartOnly/NoPhotograph.bmp";
                            }
                        }
                        // One item can match several dates today and then yields one entry per
                        // matching date, each in its own table.
                        if (item["DOB"] != null && Convert.ToDateTime(item["DOB"]).Day == DateTime.Now.Day &&
                            Convert.ToDateTime(item["DOB"]).Month == DateTime.Now.Month)
                        {
                            CollectData(employeeDetail[2], "Birthday", Convert.ToDateTime(item["DOB"]).Year,
                                        loggedInUserName, imageUrl, dtBirthday, emailId);
                        }
                        if (
                          item["Joining Date"] != null && Convert.ToDateTime(item["Joining Date"]).Day == DateTime.Now.Day &&
                          Convert.ToDateTime(item["Joining Date"]).Month == DateTime.Now.Month)
                        {
                            CollectData(employeeDetail[2], "Joining Anniversary",
                                        Convert.ToDateTime(item["Joining Date"]).Year, loggedInUserName, imageUrl,
                                        dtJoining, emailId);

                        }
                        if (
                         item["Marriage Date"] != null && Convert.ToDateTime(item["Marriage Date"]).Day == DateTime.Now.Day &&
                         Convert.ToDateTime(item["Marriage Date"]).Month == DateTime.Now.Month)
                        {
                            CollectData(employeeDetail[2], "Marriage Anniversary",
                                        Convert.ToDateTime(item["Marriage Date"]).Year, loggedInUserName, imageUrl,
                                        dtAnniversary, emailId);
                        }
                    }
                    // The merge order sets the display order: birthdays, then marriage
                    // anniversaries, then joining anniversaries.
                    finalData.Merge(dtBirthday, true);
                    finalData.Merge(dtAnniversary, true);
                    finalData.Merge(dtJoining, true);

                    for (int i = 0; i < finalData.Rows.Count; i++)
                    {
                        // Rows alternate by index: even rows (0, 2, …) get the first colour and
                        // odd rows the second, under each row's background image.
                        string backColorCode = "#C9C299";
                        if ((i % 2) != 0)
                            backColorCode = "#FAF8CC";
                        // Only the image URL is HTML-encoded here, because CustomMessage already
                        // carries markup built by CollectData.
                        employeeRows += "<tr style=\"border-bottom: 1px solid #000000;background-color:" + backColorCode + ";background-image:url(" + finalData.Rows[i]["BackgroundImageUrl"] + ")\">" + "<td><img height='100px' width='100px' AlternateText=\"No Image Availablle\" src=\"" + SPHttpUtility.HtmlEncode(Convert.ToString(finalData.Rows[i]["ImageUrl"])) + "\"></td>" + "<td style=\"padding-left:20px;\">" + finalData.Rows[i]["CustomMessage"] + "</td>" +
                                                             "</tr>";
                    }
                    // If there are no rows for others but there is a greeting for the current
                    // user, the else branch shows just the greeting; the placeholder appears only
                    // when both are absent.
                    if (finalData.Rows.Count == 0 && logedInUserFlag == false)
                    {
                        DisplayDiv.InnerHtml =
                            "<table width='100%' style=\"border-collapse:collapse;\"><tr style=\"border-bottom: 1px solid #000000;background-color:#FAF8CC\"><td><img height='100px' AlternateText=\"No Image Availablle\" width='100px' src='" +
                            objWeb.Url +
                            "/_LAYOUTS/Images/NotificationWebPart/WebPartOnly/NoNotification.bmp'></td><td style=\"padding-left:20px;\"><span style=\"font-family:Calibri; font-size:14px; font-weight:bold; letter-spacing:0.1em;\">No notification for Today</span></td></tr></table>";
                    }
                    else
                    {
                        // Greeting rows come first, followed by the rows for everyone else.
                        DisplayDiv.InnerHtml = "<table width='100%' style=\"border-collapse:collapse;\">" +
                                               logedInUserData + employeeRows + "</table>";
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// To Collect the data.
        /// </summary>
        /// <param name="employeeName">
        /// Employee Name.
        /// </param>
        /// <param name="ceremonyName">
        /// Cermoney Name.
        /// </param>
        /// <param name="year">
        /// year.
        /// </param>
        /// <param name="loggedInUserName">
        /// Logged in User Name.
        /// </param>
        /// <param name="imageUrl">
        /// image Url .
        /// </param>
        /// <param name="tablename">
        /// Table Name.
        /// </param>
        public void CollectData(string employeeName, string ceremonyName, int year, string loggedInUserName,
                                string imageUrl, DataTable tablename, string emailId)
        {
            // The context web is used only to build the background image URLs.
            SPWeb objWeb = SPContext.Current.Web;
            DataRow dr;
            // Birthday text and background are the defaults; any ceremony name other than the two
            // anniversaries below keeps them.
            var customMessage = "Our Organisation wish you a life with full of wonderful tasks,<br> a journey in the company of your loved ones and<br> a world full of comforts and success for you. Happy birthday!";
            var backgroundImage = objWeb.Url + "/_LAYOUTS/Images/NotificationWebPart/WebPartOnly/Birthday.jpg";

            if (ceremonyName == "Marriage Anniversary")
            {
                customMessage =
                  "To the beautiful couple in all the land, <br>May your anniversary be Happy and Grand. Happy Marriage Anniversary";
                backgroundImage =
                  objWeb.Url + "/_LAYOUTS/Images/NotificationWebPart/WebPartOnly/Marriage.jpg";
            }
            else
            {
                if (ceremonyName == "Joining Anniversary")
                {
                    customMessage =
                      "Our organisation congratulate you on your Joining anniversary";
                    backgroundImage =
                      objWeb.Url + "/_LAYOUTS/Images/NotificationWebPart/WebPartOnly/Joining.gif";
                }
            }
            // Exact, case-sensitive match of the item's display name against the current user's
            // name; a match becomes a greeting row and sets the flag instead of adding a table
            // row, so users see their own events only as the greeting.
            if (employeeName.Equals(loggedInUserName))
            {
                logedInUserFlag = true;
                logedInUserData = logedInUserData +
                                  "<tr style=\"border-bottom: 1px solid #000000;background-image:url(" +
                                 backgroundImage +
                                  ")\">" + "<td><img height='100px' width='100px' AlternateText=\"No Image Availablle\" src=\"" + SPHttpUtility.HtmlEncode(imageUrl) +
                                  "\"/></td>" +
                                  "<td style=\"padding-left:20px;\"><span  style=\"font-family:Calibri; font-size:14px;font-weight:bold;letter-spacing:0.1em;\">Hello</span> <span style=\"color:#151B8D;Font-size:14px\">" + SPHttpUtility.HtmlEncode(employeeName) + "</span><br>" +
                                  "<span  style=\"font-family:Calibri; font-size:16px; font-weight:bold; letter-spacing:0.1em;\">" + customMessage +
                                  "</span></td></tr>";
            }
            else
            {
                // For anyone else, a row is added to the passed table with the image URL, a
                // message naming the employee and ceremony with a mailto link, and the ceremony
                // background.
                dr = tablename.NewRow();
                dr["ImageUrl"] = imageUrl;
                dr["CustomMessage"] = "<span style=\"font-family:Calibri; font-size:14px; font-weight:bold; letter-spacing:0.1em;\">Today is  </span><span style=\"color:Blue;Font-size:14px\">" +
                  SPHttpUtility.HtmlEncode(employeeName) +
                  "'s </span><span style=\"font-family:Calibri; font-size:14px; font-weight:bold;letter-spacing:0.1em;\"> " + ceremonyName +
                  "<br><span style=\"font-family:Calibri; font-size:14px;letter-spacing:0.1em;\"></span><a href=\"mailto:" + SPHttpUtility.HtmlEncode(emailId) + "\">Send email </a>";
                dr["BackgroundImageUrl"] = backgroundImage;
                tablename.Rows.Add(dr);
            }
        }
    }
}
