<%-- Stand-in SharePoint home page: VisualWebPart1, rendered as a web part zone would, then every list on the
     quick launch with its default view's fields and items, and links to its content type's forms. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="Microsoft.SharePoint" %>
<script runat="server">
    void Page_Init(object sender, EventArgs e)
    {
        var part = new NotificationWebPart.VisualWebPart1.VisualWebPart1();
        zone.Controls.Add(part);
        zone.SetRenderMethodDelegate((writer, container) => { foreach (Control child in ((Control)part).Controls) child.RenderControl(writer); });
    }
</script>
<html>
<head><title>Home</title></head>
<body>
<asp:PlaceHolder ID="zone" runat="server" />
<% var web = SPContext.Current.Web;
   foreach (SPList list in web.Lists) if (list.OnQuickLaunch) { var ct = list.ContentTypes[0]; %>
<h2><%: list.Title %></h2>
<table border="1">
<tr><% foreach (string field in list.DefaultView.ViewFields) { %><th><%: field %></th><% } %><th></th></tr>
<% foreach (SPListItem item in list.Items) { var query = "?List=" + list.ID.ToString("B") + "&ID=" + item.ID; %>
<tr><% foreach (string field in list.DefaultView.ViewFields) { var value = item[field]; %><td><%: value is DateTime ? ((DateTime)value).ToShortDateString() : value %></td><% } %>
<td><a href="<%: web.Url + "/" + ct.DisplayFormUrl + query %>">View</a> <a href="<%: web.Url + "/" + ct.EditFormUrl + query %>">Edit</a></td></tr>
<% } %>
</table>
<a href="<%: web.Url + "/" + ct.NewFormUrl %>">New</a>
<% } %>
</body>
</html>
