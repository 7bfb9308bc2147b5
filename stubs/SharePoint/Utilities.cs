// Stand-in for SharePoint 2010's Microsoft.SharePoint.Utilities, which can't be had here: only what
// NotificationWebPart calls.
using System.Web;

namespace Microsoft.SharePoint.Utilities
{
    public class SPPrincipalInfo
    {
        public string Email { get; internal set; }
    }

    public static class SPUtility
    {
        /// <summary>Finds a site user by display name or login name; null when there is none.</summary>
        public static SPPrincipalInfo ResolvePrincipal(SPWeb web, string input, SPPrincipalType scopes, SPPrincipalSource sources, SPUserCollection usersContainer, bool inputIsEmailOnly)
        {
            var user = web.SiteUsers.Resolve(input);
            return user == null ? null : new SPPrincipalInfo { Email = user.Email };
        }
    }

    public static class SPHttpUtility
    {
        public static string HtmlEncode(string value) => HttpUtility.HtmlEncode(value);
    }
}
