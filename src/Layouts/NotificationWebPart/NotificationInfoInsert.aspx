<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NotificationInfoInsert.aspx.cs" Inherits="NotificationWebPart.Layouts.NotificationWebPart.NotificationInfoInsert" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<html>
<head><title>New NotificationInfo Item</title></head>
<body>
<form id="form1" runat="server">
<table>
<tr><td>Employee Name</td><td><SharePoint:PeopleEditor ID="peEmployeeName" runat="server" /></td></tr>
<tr><td>DOB</td><td><SharePoint:DateTimeControl ID="dtDOB" runat="server" /></td></tr>
<tr><td>Joining Date</td><td><SharePoint:DateTimeControl ID="dtJoiningDate" runat="server" /></td></tr>
<tr><td>Marriage Date</td><td><SharePoint:DateTimeControl ID="dtMarriageDate" runat="server" /></td></tr>
<tr><td>Employee Image URL</td><td><SharePoint:InputFormTextBox ID="ufEmployeeImage" runat="server" AutoPostBack="true" OnTextChanged="ufEmployeeImage_TextChange" /></td></tr>
<tr><td>Picture</td><td><asp:DropDownList ID="drpPicture" runat="server" AutoPostBack="true" OnSelectedIndexChanged="drpPicture_Click" /></td></tr>
<tr><td></td><td><asp:Image ID="imgEmployee" runat="server" Height="100px" Width="100px" /></td></tr>
<tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSubmit_Click" /> <asp:Button ID="btnCancel" runat="server" Text="Cancel" UseSubmitBehavior="false" /></td></tr>
</table>
</form>
</body>
</html>
