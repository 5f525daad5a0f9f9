<%@ Page Language="C#" Inherits="unsaved" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Unsaved Orders</title>
<script type="text/javascript">
function show(id) { document.getElementById(id).style.display = 'block'; return false; }
function hide(id) { document.getElementById(id).style.display = 'none'; return false; }
function ShowPopupValidation(msg) { alert(msg || 'Unsaved Records not Found'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h2>Unsaved Orders</h2>
<div>
 Customer <asp:TextBox ID="CustomerName" runat="server" />
 Code <asp:TextBox ID="txtCustomerCode" runat="server" />
 <asp:Button ID="btnViewData" runat="server" Text="View" OnClick="btnViewData_Click" />
 <asp:Label ID="lblErrorMsg" runat="server" Visible="false" />
 <asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="~/img/back.png" AlternateText="Back" OnClick="ImageButton3_Click" />
 <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/img/refresh.png" AlternateText="Refresh" OnClick="Refresh_Click" />
</div>
<div>
 <div id="Formtxt" runat="server"><asp:TextBox ID="SetCustomerName" runat="server" ReadOnly="true" /></div>
 <asp:Label ID="lblOSAmtText" runat="server" Text="Outstanding:" /> <asp:Label ID="lblOutStandingAmt" runat="server" />
 <asp:Label ID="lblBillCountText" runat="server" Text="Bills:" /> <asp:Label ID="lblBillCount" runat="server" />
 <asp:ImageButton ID="btnShowCustInfo" runat="server" ImageUrl="~/img/info.png" AlternateText="Customer details" OnClientClick="return show('pnlCustDetails');" />
</div>
<div id="pnlCustDetails" style="display:none">
 Address: <asp:Label ID="lblAddress" runat="server" /><br />
 Area: <asp:Label ID="lblArea" runat="server" /><br />
 Place: <asp:Label ID="lblPlace" runat="server" /><br />
 Pincode: <asp:Label ID="lblPincode" runat="server" /><br />
 Mobile: <asp:Label ID="lblMobile" runat="server" /><br />
 Salesman: <asp:Label ID="lblSalesMan" runat="server" /><br />
 Total qty: <asp:Label ID="lblTotalQty" runat="server" /><br />
 Outstanding: <asp:Label ID="lblOSAmt" runat="server" /><br />
 Bills: <asp:Label ID="lblBillCount1" runat="server" /><br />
 <input type="button" value="Close" onclick="hide('pnlCustDetails');" />
</div>
<div id="Panel1" runat="server">
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand">
 <Columns>
  <asp:BoundField DataField="soh_seqno" HeaderText="Order No" />
  <asp:BoundField DataField="soh_billdate" HeaderText="Date" />
  <asp:BoundField DataField="cmp_name" HeaderText="Company" />
  <asp:BoundField DataField="orderstatus" HeaderText="Status" />
  <asp:TemplateField><ItemTemplate><asp:Button ID="btnSelect" runat="server" Text="Reorder" CommandName="Reorder" CommandArgument='<%# Eval("soh_seqno") + ";" + Eval("soh_tranyear") + ";" + Eval("soh_companyid") %>' /></ItemTemplate></asp:TemplateField>
 </Columns>
</asp:GridView>
</div>
</form>
</body>
</html>
