<%-- Stand-in SharePoint host: activates the solution's site-collection feature when the site starts. --%>
<%@ Application Language="C#" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        Microsoft.SharePoint.SPFeature.Activate(new Microsoft.SharePoint.SPSite("/"),
            Server.MapPath("~/FEATURES/NotificationWebPart_Feature1/Feature.xml"));
    }
</script>
