<%@ Page Language="C#" Inherits="ASP.InvoiceBill" %>
<%@ Register Assembly="WebOrder" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Invoices</title>
<script type="text/javascript">
function show(id) { document.getElementById(id).style.display = 'block'; return false; }
function hide(id) { document.getElementById(id).style.display = 'none'; return false; }
function ShowPopup() { alert('The To date must not be before the From date.'); }
</script>
</head>
<body>
<form id="form1" runat="server">
<h2>Invoice Details</h2>
<div>
 Customer: <asp:Label ID="lblCustName" runat="server" />
 Outstanding: <asp:Label ID="lblOutStandingAmt" runat="server" />
 Bills: <asp:Label ID="lblBillCount" runat="server" />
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
  <asp:ListItem Value="sid_billno">Bill No</asp:ListItem>
  <asp:ListItem Value="sid_billdate">Bill Date</asp:ListItem>
  <asp:ListItem Value="cmp_name">Company</asp:ListItem>
  <asp:ListItem Value="sid_ordertype">Order Type</asp:ListItem>
  <asp:ListItem Value="sid_billamount">Amount</asp:ListItem>
 </asp:DropDownList>
 <asp:TextBox ID="searchText" runat="server" />
 <asp:ImageButton ID="SearchButton" runat="server" ImageUrl="~/img/search.png" AlternateText="Search" OnClick="SearchButton_Click" />
 <asp:Button ID="ButtonClear" runat="server" Text="Clear" OnClick="ButtonClear_Click" />
 <asp:ImageButton ID="btnRefresh" runat="server" ImageUrl="~/img/refresh.png" AlternateText="Refresh" OnClick="Refresh_Click" />
</div>
<div>
 Export <asp:DropDownList ID="ddlExportIDList" runat="server" />
 <asp:ImageButton ID="btnexport" runat="server" ImageUrl="~/img/export.png" AlternateText="Download" OnClick="download_Click" />
 <asp:ImageButton ID="btnCSV" runat="server" ImageUrl="~/img/csv.png" AlternateText="CSV" OnClick="download_Click" />
</div>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound" OnSelectedIndexChanged="OnSelectedIndexChanged">
 <Columns>
  <asp:TemplateField HeaderText="Bill No"><ItemTemplate>
   <asp:Label ID="lblId" runat="server" Text='<%# Eval("sid_billno") %>' />
   <asp:Label ID="sid_seqno" runat="server" Visible="false" Text='<%# Eval("sid_seqno") %>' />
   <asp:Label ID="sid_tranyear" runat="server" Visible="false" Text='<%# Eval("sid_tranyear") %>' />
   <asp:Label ID="sid_companyid" runat="server" Visible="false" Text='<%# Eval("sid_companyid") %>' />
   <asp:Label ID="lbxml" runat="server" Visible="false" Text='<%# Eval("sid_xml") %>' />
  </ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Company"><ItemTemplate><asp:Label ID="lblCompId" runat="server" Text='<%# Eval("cmp_name") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Order Type"><ItemTemplate><asp:Label ID="lblordertype" runat="server" Text='<%# Eval("sid_ordertype") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Bill Date"><ItemTemplate><asp:Label ID="lblbilldate" runat="server" Text='<%# Eval("sid_billdate") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Amount"><ItemTemplate><asp:Label ID="lblbillamount" runat="server" Text='<%# Eval("sid_billamount", "{0:0.00}") %>' /></ItemTemplate></asp:TemplateField>
  <asp:TemplateField HeaderText="Items"><ItemTemplate>
   <asp:GridView ID="GridView2" runat="server" />
   <asp:Label ID="lblOrderHeading" runat="server" Text="Your Order Details" />
   <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false" OnRowCreated="Gridview3_RowCreated">
    <Columns>
     <asp:BoundField DataField="prod_name" HeaderText="Product" />
     <asp:BoundField DataField="prod_pack" HeaderText="Pack" />
     <asp:BoundField DataField="sobd_order_qty" HeaderText="Ordered" />
     <asp:BoundField DataField="sobd_billed_qty" HeaderText="Billed" />
     <asp:BoundField DataField="sobd_billdate" HeaderText="Date" />
    </Columns>
   </asp:GridView>
  </ItemTemplate></asp:TemplateField>
  <asp:CommandField ShowSelectButton="true" />
 </Columns>
</asp:GridView>
<div id="orderitem" runat="server"></div>
</form>
</body>
</html>
