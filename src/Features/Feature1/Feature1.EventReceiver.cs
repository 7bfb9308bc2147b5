/*
 * On activation, this receiver rebuilds the NotificationInfo list in the web opened from the
 * feature's parent site collection. It deletes any existing list of that name and creates a new
 * generic list. It then makes the NotificationInfo content type the list's only content type,
 * points its forms at custom layouts pages and adds columns to the default view. The content type
 * must be added before the others are removed, so the list always keeps one.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;

namespace NotificationWebPart.Features.Feature1
{
    /// <summary>
    /// This class handles the event raised after the feature has been activated.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("188d5dd8-2b79-4551-b63a-fda477383ad4")]
    public class Feature1EventReceiver : SPFeatureReceiver
    {
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            try
            {
                // The feature's parent is treated as a site collection; the web it opens is
                // disposed by the using block below.
                SPSite s = properties.Feature.Parent as SPSite;
                {

                    using (SPWeb w = s.OpenWeb())
                    {
                        SPListCollection lists;
                        SPList list;
                        SPContentType ct;

                        lists = w.Lists;
                        try
                        {
                            // Deleting first makes every activation start from an empty list,
                            // discarding stored entries; the empty catch lets activation continue
                            // when no such list exists yet.
                            list = w.Lists["NotificationInfo"];
                            list.Delete();
                        }
                        catch { }

                        lists.Add("NotificationInfo", "Use to store user information in the Notification WebPart", SPListTemplateType.GenericList);
                        list = w.Lists["NotificationInfo"];
                        list.OnQuickLaunch = true;

                        //Set List Type
                        ct = w.AvailableContentTypes["NotificationInfo"];
                        list.ContentTypesEnabled = true;
                        list.ContentTypes.Add(ct);

                        // Iterating backwards keeps the remaining indexes valid as entries are
                        // deleted, so only NotificationInfo survives.
                        for (int i = list.ContentTypes.Count - 1; i >= 0; i--)
                        {
                            if (!list.ContentTypes[i].Name.Equals("NotificationInfo"))
                            {
                                list.ContentTypes[i].Delete();
                            }
                        }

                        //List View Layout
                        ct = list.ContentTypes["NotificationInfo"];
                        ct.DisplayFormUrl = "_layouts/NotificationWebPart/NotificationInfoView.aspx";
                        ct.EditFormUrl = "_layouts/NotificationWebPart/NotificationInfoEdit.aspx";
                        ct.NewFormUrl = "_layouts/NotificationWebPart/NotificationInfoInsert.aspx";
                        // The content type is saved before the list so the new form URLs persist.
                        ct.Update();
                        list.Update();

                        //List View Field
                        SPView view = list.DefaultView;
                        // Each name must resolve to a column now on the list.
                        view.ViewFields.Add("Employee Name");
                        view.ViewFields.Add("DOB");
                        view.ViewFields.Add("Joining Date");
                        view.ViewFields.Add("Marriage Date");
                        view.ViewFields.Add("EmployeeImage");
                        view.ViewFields.Add("Picture");
                      
                        view.Update();

                    }
                }
            }
            catch
            {
                // Rethrowing keeps the stack trace and makes activation fail instead of leaving a
                // half-built list silently.
                throw;
            }

        }

    }
}
