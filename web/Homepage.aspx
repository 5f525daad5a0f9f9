<%@ Page Language="C#" Inherits="ASP.Homepage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Home</title></head>
<body>
<h2>Home</h2>
<table>
<tr><td><a href="Today.aspx?tag=TD">Today's orders</a></td><td><asp:Label ID="lbltoday" runat="server" /></td></tr>
<tr><td><a href="Today.aspx?tag=YD">Yesterday's orders</a></td><td><asp:Label ID="lblyesterday" runat="server" /></td></tr>
<tr><td><a href="Today.aspx?tag=TW">This week's orders</a></td><td><asp:Label ID="lblThisWeekcount" runat="server" /></td></tr>
<tr><td><a href="Today.aspx?tag=FTD">All of today's orders</a></td><td><asp:Label ID="lblFrmTocount" runat="server" /></td></tr>
<tr><td><a href="InvoiceBill.aspx">Today's invoices</a></td><td><asp:Label ID="lblInvoice" runat="server" /></td></tr>
<tr><td><a href="Outstand.aspx">Outstanding</a></td><td><asp:Label ID="lbloutstand" runat="server" /></td></tr>
<tr><td><a href="Eorder/unsaved.aspx">Unsaved orders</a></td><td><asp:Label ID="lblunsaved" runat="server" /></td></tr>
</table>
</body>
</html>
