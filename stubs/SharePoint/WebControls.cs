// Stand-in for SharePoint 2010's Microsoft.SharePoint.WebControls, which can't be had here: plain text boxes
// with only the members that NotificationWebPart's pages call.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page { }

    public class InputFormTextBox : TextBox { }

    /// <summary>A date box (yyyy-MM-dd); with no date, IsDateEmpty is true and SelectedDate is now.</summary>
    public class DateTimeControl : TextBox
    {
        public bool IsDateEmpty => Text.Trim().Length == 0;

        public DateTime SelectedDate
        {
            get => IsDateEmpty ? DateTime.Now : DateTime.Parse(Text, CultureInfo.InvariantCulture);
            set => Text = value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A box of comma-separated people; Accounts are their login names where they are site users.</summary>
    public class PeopleEditor : TextBox
    {
        public string CommaSeparatedAccounts { set => Text = value; }

        public ArrayList Accounts => new ArrayList(Text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(e => SPContext.Current.Web.SiteUsers.Resolve(e)?.LoginName ?? e.Trim()).ToArray());
    }
}
