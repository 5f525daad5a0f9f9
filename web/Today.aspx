<%@ Page Language="C#" Inherits="Today" %>
<%@ Register Assembly="WebOrder" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Order Details</title>
<script type="text/javascript">
function show(id) { document.getElementById(id).style.display = 'block'; return false; }
function hide(id) { document.getElementById(id).style.display = 'none'; return false; }
function ShowPopup() { alert('No orders found.'); }
function ShowLoading(msg) { alert(msg || 'No orders found.'); }
function ShowEndDateValidate() { alert('The To date must not be before the From date.'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h2><asp:Label ID="Label2" runat="server" /></h2>
<div id="Formctrl" runat="server">
 Customer <asp:TextBox ID="CustomerName" runat="server" />
 Code <asp:TextBox ID="txtCustomerCode" runat="server" />
 <asp:Button ID="btnViewData" runat="server" Text="View" OnClick="btnViewData_Click" />
 <asp:Label ID="lblErrorMsg" runat="server" Visible="false" Text="Please select the customer name." />
</div>
<asp:ImageButton ID="ImageButton3" runat="server" ImageUrl="~/img/back.png" AlternateText="Back" OnClick="ImageButton3_Click" />
<div id="CustForm" runat="server" visible="false">
 <asp:Label ID="lblCustName" runat="server" />
 <div id="Formtxt" runat="server"><asp:TextBox ID="SetCustomerName" runat="server" ReadOnly="true" /></div>
 <asp:Label ID="lblOSAmtText" runat="server" Text="Outstanding:" /> <asp:Label ID="lblOutStandingAmt" runat="server" />
 <asp:Label ID="lblBillCountText" runat="server" Text="Bills:" /> <asp:Label ID="lblBillCount" runat="server" />
 <asp:ImageButton ID="btnShowCustInfo" runat="server" ImageUrl="~/img/info.png" AlternateText="Customer details" OnClientClick="return show('pnlCustDetails');" />
</div>
<asp:Panel ID="pnlCustDetails" runat="server" style="display:none">
 Address: <asp:Label ID="lblAddress" runat="server" /><br />
 Area: <asp:Label ID="lblArea" runat="server" /><br />
 Place: <asp:Label ID="lblPlace" runat="server" /><br />
 Pincode: <asp:Label ID="lblPincode" runat="server" /><br />
 Mobile: <asp:Label ID="lblMobile" runat="server" /><br />
 Salesman: <asp:Label ID="lblSalesMan" runat="server" /><br />
 Total qty: <asp:Label ID="lblTotalQty" runat="server" /><br />
 Outstanding: <asp:Label ID="lblOSAmt" runat="server" /><br />
 Bills: <asp:Label ID="lblBillCount1" runat="server" /><br />
 <asp:Button ID="btnCloseInfo" runat="server" Text="Close" OnClientClick="return hide('pnlCustDetails');" />
</asp:Panel>
<ajaxToolkit:ModalPopupExtender ID="mp2" runat="server" TargetControlID="btnShowCustInfo" PopupControlID="pnlCustDetails" CancelControlID="btnCloseInfo" BackgroundCssClass="modalBackground" />
<div>
 From <asp:TextBox ID="txtFrom" runat="server" />
 <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtFrom" Format="dd/MM/yyyy" />
 To <asp:TextBox ID="txtTo" runat="server" />
 <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtTo" Format="dd/MM/yyyy" />
 <asp:Button ID="btnCompare" runat="server" Text="Search" OnClick="btnSearch_Click" />
</div>
<div>
 <asp:DropDownList ID="DropDownList" runat="server">
  <asp:ListItem Value="Please select...">Please select...</asp:ListItem>
  <asp:ListItem Value="soh_billno">Bill No</asp:ListItem>
  <asp:ListItem Value="soh_billdate">Bill Date</asp:ListItem>
  <asp:ListItem Value="cmp_name">Company</asp:ListItem>
  <asp:ListItem Value="orderstatus">Status</asp:ListItem>
  <asp:ListItem Value="soh_billamount">Amount</asp:ListItem>
 </asp:DropDownList>
 <asp:TextBox ID="searchText" runat="server" />
 <asp:ImageButton ID="SearchButton" runat="server" ImageUrl="~/img/search.png" AlternateText="Search" OnClick="SearchButton_Click" />
 <asp:Button ID="ButtonClear" runat="server" Text="Clear" OnClick="ButtonClear_Click" />
 <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/img/refresh.png" AlternateText="Refresh" OnClick="Refresh_Click" />
</div>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowCommand="GridView1_RowCommand" OnRowDataBound="GridView1_RowDataBound" OnSelectedIndexChanged="OnSelectedIndexChanged">
 <Columns>
  <asp:TemplateField HeaderText="Bill No"><ItemTemplate>
   <asp:Label ID="lbl_b_Billno" runat="server" Text='<%# Eval("soh_billno") %>' />
   <asp:Label ID="soh_seqno" runat="server" Visible="false" Text='<%# Eval("soh_seqno") %>' />
   <asp:Label ID="soh_tranyear" runat="server" Visible="false" Text='<%# Eval("soh_tranyear") %>' />
   <asp:Label ID="soh_CompanyID" runat="server" Visible="false" Text='<%# Eval("soh_companyid") %>' />
  </ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Bill Date"><ItemTemplate><asp:Label ID="lbl_billdate" runat="server" Text='<%# Eval("soh_billdate") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lbl_cmp_name" runat="server" Text='<%# Eval("cmp_name") %>' /></ItemTemplate></asp:TemplateField>
  <asp:BoundField DataField="orderstatus" HeaderText="Status" />
  <asp:TemplateField HeaderText="Amount"><ItemTemplate><asp:Label ID="lbl_amount" runat="server" Text='<%# Eval("soh_billamount", "{0:0.00}") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Items"><ItemTemplate>
   <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false">
    <Columns>
     <asp:BoundField DataField="prod_name" HeaderText="Product" />
     <asp:BoundField DataField="sod_qty" HeaderText="Qty" />
     <asp:BoundField DataField="sod_rate" HeaderText="Rate" />
     <asp:BoundField DataField="sod_amount" HeaderText="Amount" />
    </Columns>
   </asp:GridView>
  </ItemTemplate></asp:TemplateField>
  <asp:TemplateField><ItemTemplate><asp:Button ID="btnSelect" runat="server" Text="Reorder" CommandName="Reorder" CommandArgument='<%# Eval("soh_seqno") + ";" + Eval("soh_tranyear") + ";" + Eval("soh_companyid") %>' /></ItemTemplate></asp:TemplateField>
 </Columns>
</asp:GridView>
<asp:Panel ID="Panel2" runat="server" Visible="false">
 <asp:Label ID="lblBillno" runat="server" /> <asp:Label ID="lblCompValue" runat="server" /> <asp:Label ID="lblAmtValue" runat="server" /> <asp:Label ID="lbCmpe" runat="server" />
</asp:Panel>
</form>
</body>
</html>
