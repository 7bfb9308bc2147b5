<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NotificationInfoView.aspx.cs" Inherits="NotificationWebPart.Layouts.NotificationWebPart.View" %>
<html>
<head><title>NotificationInfo Item</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>Employee Name</td><td><asp:Label ID="lblEmployeeName" runat="server" /></td></tr>
<tr><td>DOB</td><td><asp:Label ID="lblBirthdayDate" runat="server" /></td></tr>
<tr><td>Joining Date</td><td><asp:Label ID="lblJoiningDate" runat="server" /></td></tr>
<tr><td>Marriage Date</td><td><asp:Label ID="lblMarriageDate" runat="server" /></td></tr>
<tr><td>EmployeeImage</td><td><asp:Label ID="lblEmployeeImageUrl" runat="server" /></td></tr>
<tr><td>Picture</td><td><asp:Label ID="lblPicture" runat="server" /></td></tr>
<tr><td></td><td><asp:Image ID="imgDrop" runat="server" Height="100px" Width="100px" /></td></tr>
<tr><td></td><td><asp:Button ID="btnOK" runat="server" Text="OK" UseSubmitBehavior="false" /></td></tr>
</table>
</form>
</body>
</html>
