/*
 * Tests the NotificationWebPart pages over HTTP on a site started by a fixture: items go in
 * through the insert form, are read back from the default page's list and the view and edit forms,
 * and are checked in the web part's notices for today. Each test class gets its own running site,
 * and the tests in a class share its list, so a test finds its own item by the highest ID.
 * NewYearTests moves the server's clock to 1 January, the day an unset date would fall on, because
 * an empty DateTimeControl reads as now.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each site builds the solution into the same obj folder, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NotificationWebPart.Tests
{
    /// <summary>
    /// The jobs as a user runs them, through HTTP on one running site. Only the web part test uses today's day and
    /// month; the others end with every item's three dates set to other days.
    /// </summary>
    public class NotificationInfoTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// Path of the insert form relative to the site root; NewYearTests posts to it too.
        /// </summary>
        internal const string Insert = "_layouts/NotificationWebPart/NotificationInfoInsert.aspx";
        private readonly SiteFixture site;

        public NotificationInfoTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// The date 30 years and monthsBack months before today, in the form's yyyy-MM-dd format:
        /// with today 15 May 2024, Date(3) is 1994-02-15. For monthsBack from 3 to 8 the month
        /// never matches today's, so no such date is announced.
        /// </summary>
        private static string Date(int monthsBack) => DateTime.Today.AddYears(-30).AddMonths(-monthsBack).ToString("yyyy-MM-dd");

        private string Add(string person, string dob, string joining, string marriage, string picture = null)
        {
            // The form is fetched first so that Post can send back its hidden fields, such as view
            // state, along with the filled values.
            var page = site.Get(Insert);
            // Sending btnSave makes the page run its save step, and the page it returns holds the
            // alert that reports the outcome.
            return site.Post(Insert, page, ("peEmployeeName", person), ("dtDOB", dob), ("dtJoiningDate", joining),
                ("dtMarriageDate", marriage), ("drpPicture", picture ?? "Employee1.jpg"), ("btnSave", "Save"));
        }

        /// <summary>The default page's link of this kind (View or Edit) for the newest item.</summary>
        private string NewestLink(string kind) =>
            Regex.Matches(site.Get(""), $"<a href=\"([^\"]*ID=(\\d+))\">{kind}</a>").OrderBy(m => int.Parse(m.Groups[2].Value)).Last().Groups[1].Value;

        [Fact]
        public void FeatureActivation_DefaultPageShowsTheListWithItsViewFieldsAndNewLink()
        {
            // The header row must match exactly, so this checks both the view's fields and their
            // order.
            var home = site.Get("");
            Assert.Contains("<h2>NotificationInfo</h2>", home);
            Assert.Contains("<th>Employee Name</th><th>DOB</th><th>Joining Date</th><th>Marriage Date</th><th>EmployeeImage</th><th>Picture</th>", home);
            Assert.Contains("/_layouts/NotificationWebPart/NotificationInfoInsert.aspx\">New</a>", home);
        }

        [Fact]
        public void Insert_SavesSiteUserAndListShowsTheItem()
        {
            // The date is parsed back so the expected text uses the list's M/d/yyyy display of the
            // same day.
            var dob = DateTime.Parse(Date(3));
            Assert.Contains("alert('Item added Successfully')", Add("CONTOSO\\carol", Date(3), Date(4), Date(5), "Employee2.jpg"));
            // The last row of the default page's table is taken to be the item just added.
            var row = Regex.Matches(site.Get(""), "<tr><td>.*?</tr>", RegexOptions.Singleline).Last().Value;
            // The person column shows the stored "ID;#Display Name" form; 3 is the ID that Load
            // gave CONTOSO\carol from her position among the user lines.
            Assert.Contains("<td>3;#Carol Reed</td><td>" + dob.ToString("M/d/yyyy") + "</td>", row);
            // No image URL was typed, so the EmployeeImage cell is empty and is followed by the
            // picked picture's name.
            Assert.Contains("<td></td><td>Employee2.jpg</td>", row);
        }

        [Fact]
        public void Insert_RefusesWhoIsNoSiteUserOrNobody()
        {
            // A login name that matches no site user gets its own message, while an empty name
            // gets the plain failure.
            Assert.Contains("alert('Item addition Failed.User is not added to any of the group in this site.",
                Add("CONTOSO\\stranger", Date(3), Date(4), Date(5)));
            Assert.Contains("alert('Item addition Failed')", Add("", Date(3), Date(4), Date(5)));
        }

        [Fact]
        public void InsertAndEdit_PreviewThePickedPictureOrTheTypedImageUrl()
        {
            // An item is added first so that NewestLink finds an Edit link.
            Add("CONTOSO\\dave", Date(6), Date(7), Date(8));
            foreach (var form in new[] { Insert, NewestLink("Edit") })
            {
                // Both posts reuse this one fetched page, so each starts from the form's first
                // state and not from the other post's result.
                var page = site.Get(form);
                // Naming drpPicture in __EVENTTARGET makes the post count as that control's
                // postback instead of a save, so the page only refreshes its preview, with an
                // absolute URL into the site's own images.
                var picked = site.Post(form, page, ("__EVENTTARGET", "drpPicture"), ("drpPicture", "Employee2.jpg"));
                Assert.Matches("<img id=\"imgEmployee\" src=\"http://127.0.0.1:\\d+/_layouts/images/NotificationWebPart/Users/Employee2.jpg\"", picked);
                var typed = site.Post(form, page, ("__EVENTTARGET", "ufEmployeeImage"), ("ufEmployeeImage", "http://images.example/a.png"));
                Assert.Contains("<img id=\"imgEmployee\" src=\"http://images.example/a.png\"", typed);
                // A typed URL sets the picture list back to its Select entry.
                Assert.Contains("<option value=\"Select\">Select</option>", typed);
            }
        }

        [Fact]
        public void ViewAndEdit_ShowTheItemAndSaveTheChangedDate()
        {
            // The marriage date is left empty to check how an unset date shows in the view and
            // edit pages.
            Add("CONTOSO\\bob", Date(3), Date(4), "", "Employee1.jpg");
            var view = site.Get(NewestLink("View"));
            // The view shows the display name, not the login name that was entered.
            Assert.Contains("<span id=\"lblEmployeeName\">Bob Stone</span>", view);
            Assert.Contains($"<span id=\"lblBirthdayDate\">{DateTime.Parse(Date(3)):M/d/yyyy}</span>", view);
            Assert.Contains("<span id=\"lblMarriageDate\"></span>", view);
            Assert.Contains("<span id=\"lblPicture\">Employee1.jpg</span>", view);
            Assert.Contains("/_layouts/images/NotificationWebPart/Users/Employee1.jpg\"", view);

            var editUrl = NewestLink("Edit");
            var edit = site.Get(editUrl);
            Assert.Contains("value=\"Bob Stone\" name=\"peEmployeeName\"", edit);
            // The edit page fills date boxes in yyyy-MM-dd, the format DateTimeControl writes, so
            // the same string that Date(4) returned is expected.
            Assert.Contains($"value=\"{Date(4)}\" name=\"dtJoiningDate\"", edit);
            Assert.Contains("<input type=\"text\" name=\"dtMarriageDate\"", edit);
            // The saved picture is expected as the first option, which Post falls back to when no
            // option is marked selected.
            Assert.Matches("<select [^>]*>\\s*<option value=\"Employee1.jpg\">", edit);
            // Only the marriage date changes; every other field is sent back as the edit page
            // filled it.
            Assert.Contains("alert('Item Updated')", site.Post(editUrl, edit, ("dtMarriageDate", Date(5)), ("btnSave", "Save")));
            view = site.Get(NewestLink("View"));
            Assert.Contains($"<span id=\"lblMarriageDate\">{DateTime.Parse(Date(5)):M/d/yyyy}</span>", view);
            Assert.Contains("<span id=\"lblEmployeeName\">Bob Stone</span>", view);

            // Posting the same page with a name that matches no site user must make the update
            // fail.
            Assert.Contains("alert('Failed to update Item')", site.Post(editUrl, edit, ("peEmployeeName", "Nobody Here"), ("btnSave", "Save")));
            // For a missing ID the page answers with an error status, so GetStringAsync fails and
            // .Result wraps that failure in an AggregateException.
            Assert.Throws<AggregateException>(() => site.Get(Regex.Replace(editUrl, "ID=\\d+", "ID=999")));
        }

        [Fact]
        public void WebPart_ShowsTodaysBirthdaysAndAnniversaries()
        {
            // This is checked before adding, and it holds only because the other tests' dates
            // never fall on today's day and month.
            Assert.Contains("No notification for Today", site.Get(""));

            // Today's day and month 30 years back, so the date counts as a birthday or anniversary
            // today.
            var today = DateTime.Today.AddYears(-30).ToString("yyyy-MM-dd");
            Add("Alice Walker", today, Date(4), Date(5));
            Add("CONTOSO\\bob", today, Date(4), today);
            var home = site.Get("");
            Assert.DoesNotContain("No notification for Today", home);
            // Alice Walker's birthday is expected as a greeting to her, not as the "Today is" line
            // shown about others.
            Assert.Matches("Hello</span> <span[^>]*>Alice Walker</span><br><span[^>]*>Our Organisation wish you", home);
            Assert.Contains("Bob Stone's </span><span style=\"font-family:Calibri; font-size:14px; font-weight:bold;letter-spacing:0.1em;\"> Birthday", home);
            Assert.Contains("Bob Stone's </span><span style=\"font-family:Calibri; font-size:14px; font-weight:bold;letter-spacing:0.1em;\"> Marriage Anniversary", home);
            // One mail link per notice: Bob's birthday and his anniversary.
            Assert.Equal(2, Regex.Matches(home, "<a href=\"mailto:bob@contoso.example\">Send email </a>").Count);
            Assert.DoesNotContain("Today is  </span><span style=\"color:Blue;Font-size:14px\">Alice", home);
        }
    }

    /// <summary>The web part on 1 January, the day and month that an unset date would read as.</summary>
    public class NewYearTests : IClassFixture<NewYearSiteFixture>
    {
        private readonly SiteFixture site;

        public NewYearTests(NewYearSiteFixture site) { this.site = site; }

        [Fact]
        public void WebPart_AnnouncesNoAnniversaryOfAnUnsetDate()
        {
            // Only the name and date of birth are posted; the joining and marriage boxes keep
            // their empty values from the fetched page.
            Assert.Contains("alert('Item added Successfully')", site.Post(NotificationInfoTests.Insert,
                site.Get(NotificationInfoTests.Insert), ("peEmployeeName", "CONTOSO\\bob"), ("dtDOB", "1990-01-01"), ("btnSave", "Save")));
            var home = site.Get("");
            Assert.Contains("Bob Stone's </span><span style=\"font-family:Calibri; font-size:14px; font-weight:bold;letter-spacing:0.1em;\"> Birthday", home);
            // With both other dates unset, no anniversary may appear, even though today is 1
            // January.
            Assert.DoesNotContain("Anniversary", home);
        }
    }
}
