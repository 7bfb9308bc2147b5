<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="VisualWebPart1UserControl.ascx.cs" Inherits="NotificationWebPart.VisualWebPart1.VisualWebPart1UserControl" %>
<div id="DisplayDiv" runat="server"></div>
<asp:Image ID="imgObdanor" runat="server" ImageUrl="~/_layouts/images/NotificationWebPart/WebPartOnly/Obdanor.jpg" AlternateText="Obdanor Solutions" />
<div id="copyRight" runat="server" style="font-family:Calibri; font-size:11px;"></div>
