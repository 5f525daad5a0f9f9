<%@ Page Language="C#" Inherits="Outstand" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Outstanding</title>
<script type="text/javascript">
function show(id) { document.getElementById(id).style.display = 'block'; return false; }
function hide(id) { document.getElementById(id).style.display = 'none'; return false; }
function ShowPopupvalidate(msg) { alert(msg || 'Records not Found'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h2>Outstanding Details</h2>
<div>
 Customer code <asp:TextBox ID="txtCustomerCode" runat="server" />
 <asp:Button ID="btnViewData" runat="server" Text="View" OnClick="btnViewData_Click" />
 <asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="~/img/back.png" AlternateText="Back" OnClick="ImageButton3_Click" />
</div>
<div>
 <asp:TextBox ID="SetCustomerName" runat="server" ReadOnly="true" />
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
<div>
 <asp:DropDownList ID="DropDownList" runat="server">
  <asp:ListItem Value="Please select...">Please select...</asp:ListItem>
  <asp:ListItem Value="osd_voucherno">Bill No</asp:ListItem>
  <asp:ListItem Value="osd_voucherdate">Bill Date</asp:ListItem>
  <asp:ListItem Value="osd_TransType">Type</asp:ListItem>
  <asp:ListItem Value="cmp_name">Company</asp:ListItem>
 </asp:DropDownList>
 <asp:TextBox ID="searchText" runat="server" />
 <asp:ImageButton ID="SearchButton" runat="server" ImageUrl="~/img/search.png" AlternateText="Search" OnClick="SearchButton_Click" />
 <asp:Button ID="ButtonClear" runat="server" Text="Clear" OnClick="ButtonClear_Click" />
 <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/img/refresh.png" AlternateText="Refresh" OnClick="Refresh_Click" />
</div>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowEditing="GridView1_RowEditing" OnRowCancelingEdit="GridView1_RowCancelingEdit" OnRowUpdating="GridView1_RowUpdating" OnPreRender="GridView1_PreRender">
 <Columns>
  <asp:BoundField DataField="sno" HeaderText="S.No" ReadOnly="true" />
  <asp:TemplateField HeaderText="Bill No">
   <ItemTemplate><%# Eval("osd_voucherno") %></ItemTemplate>
   <EditItemTemplate><asp:TextBox ID="txt_billno" runat="server" Text='<%# Eval("osd_voucherno") %>' /></EditItemTemplate>
  </asp:TemplateField>
  <asp:TemplateField HeaderText="Bill Date">
   <ItemTemplate><%# Eval("osd_voucherdate") %></ItemTemplate>
   <EditItemTemplate><asp:TextBox ID="txt_billdate" runat="server" Text='<%# Eval("osd_voucherdate") %>' /></EditItemTemplate>
  </asp:TemplateField>
  <asp:BoundField DataField="Days" HeaderText="Days" ReadOnly="true" />
  <asp:TemplateField HeaderText="Type">
   <ItemTemplate><%# Eval("osd_TransType") %></ItemTemplate>
   <EditItemTemplate><asp:TextBox ID="txt_status" runat="server" Text='<%# Eval("osd_TransType") %>' /></EditItemTemplate>
  </asp:TemplateField>
  <asp:TemplateField HeaderText="Bill Amount">
   <ItemTemplate><%# Eval("osd_billamount", "{0:0.00}") %></ItemTemplate>
   <EditItemTemplate><asp:TextBox ID="txt_amount" runat="server" Text='<%# Eval("osd_billamount", "{0:0.00}") %>' /></EditItemTemplate>
  </asp:TemplateField>
  <asp:BoundField DataField="osd_balance" HeaderText="Balance" DataFormatString="{0:0.00}" ReadOnly="true" />
  <asp:BoundField DataField="osd_duedate" HeaderText="Due Date" ReadOnly="true" />
  <asp:BoundField DataField="cmp_name" HeaderText="Company" ReadOnly="true" />
  <asp:TemplateField>
   <ItemTemplate><asp:Button ID="btn_Edit" runat="server" Text="Edit" CommandName="Edit" /></ItemTemplate>
   <EditItemTemplate><asp:Button ID="btn_Update" runat="server" Text="Update" CommandName="Update" /> <asp:Button ID="btn_Edit" runat="server" Text="Cancel" CommandName="Cancel" /></EditItemTemplate>
  </asp:TemplateField>
 </Columns>
</asp:GridView>
</form>
</body>
</html>
