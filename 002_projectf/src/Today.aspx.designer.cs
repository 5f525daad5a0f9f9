using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using CalleriaSoft.Common;


public partial class Today : System.Web.UI.Page {
    
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    protected global::System.Web.UI.WebControls.Label Label11;
    
    protected global::System.Web.UI.WebControls.Button Button2;
    
    protected global::System.Web.UI.WebControls.Label lblError1;
    
    protected global::System.Web.UI.WebControls.Button Button1;
    
    protected global::System.Web.UI.WebControls.Label lblError;
    
    protected global::System.Web.UI.WebControls.Label lblPassErr;
    
    protected global::System.Web.UI.WebControls.Button closepopup;
    
    protected global::System.Web.UI.WebControls.Label Label2;
    
    protected global::System.Web.UI.WebControls.ImageButton btnRefresh;
    
    protected global::System.Web.UI.WebControls.ImageButton btnShowCustInfo;
    
    protected global::AjaxControlToolkit.ModalPopupExtender mp2;
    
    protected global::System.Web.UI.WebControls.Label lblBillCount;
    
    protected global::System.Web.UI.WebControls.Label lblBillCountText;
    
    protected global::System.Web.UI.WebControls.Label lblOutStandingAmt;
    
    protected global::System.Web.UI.WebControls.Label lblOSAmtText;
    
    protected global::System.Web.UI.WebControls.Label lblCustName;
    
    protected global::System.Web.UI.WebControls.Label lblCustomerName;
    
    protected global::System.Web.UI.WebControls.TextBox CustomerName;
    
    protected global::System.Web.UI.WebControls.Label lblErrorMsg;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Formctrl;
    
    protected global::System.Web.UI.WebControls.Button btnViewData;
    
    protected global::System.Web.UI.WebControls.ImageButton ImageButton3;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Div1;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl CustForm;
    
    protected global::System.Web.UI.WebControls.TextBox SetCustomerName;
    
    protected global::System.Web.UI.WebControls.TextBox txtCustomerCode;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Formtxt;
    
    protected global::System.Web.UI.WebControls.Label Label1;
    
    protected global::System.Web.UI.WebControls.TextBox txtFrom;
    
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
    
    protected global::System.Web.UI.WebControls.Label Label3;
    
    protected global::System.Web.UI.WebControls.TextBox txtTo;
    
    protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
    
    protected global::System.Web.UI.WebControls.Button btnCompare;
    
    protected global::System.Web.UI.WebControls.Button ButtonClear;
    
    protected global::System.Web.UI.WebControls.ImageButton SearchButton;
    
    protected global::System.Web.UI.WebControls.TextBox searchText;
    
    protected global::System.Web.UI.WebControls.DropDownList DropDownList;
    
    protected global::System.Web.UI.WebControls.GridView GridView1;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl Panel1;
    
    protected global::System.Web.UI.WebControls.Button btnExit;
    
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl ErrorPopup;
    
    protected global::System.Web.UI.WebControls.Label lblgv2Heading;
    
    protected global::System.Web.UI.WebControls.Button btnCloseInfo;
    
    protected global::System.Web.UI.WebControls.Label Label;
    
    protected global::System.Web.UI.WebControls.Label lblAddress;
    
    protected global::System.Web.UI.WebControls.Label Label4;
    
    protected global::System.Web.UI.WebControls.Label lblArea;
    
    protected global::System.Web.UI.WebControls.Label Label5;
    
    protected global::System.Web.UI.WebControls.Label lblPlace;
    
    protected global::System.Web.UI.WebControls.Label Label6;
    
    protected global::System.Web.UI.WebControls.Label lblPincode;
    
    protected global::System.Web.UI.WebControls.Label Label7;
    
    protected global::System.Web.UI.WebControls.Label lblMobile;
    
    protected global::System.Web.UI.WebControls.Label Label8;
    
    protected global::System.Web.UI.WebControls.Label lblSalesMan;
    
    protected global::System.Web.UI.WebControls.Label Label9;
    
    protected global::System.Web.UI.WebControls.Label lblTotalQty;
    
    protected global::System.Web.UI.WebControls.Label Label10;
    
    protected global::System.Web.UI.WebControls.Label lblOSAmt;
    
    protected global::System.Web.UI.WebControls.Label Label12;
    
    protected global::System.Web.UI.WebControls.Label lblBillCount1;
    
    protected global::System.Web.UI.WebControls.Panel pnlCustDetails;
    
    protected global::System.Web.UI.WebControls.Label lblBillno;
    
    protected global::System.Web.UI.WebControls.Label lbCmpe;
    
    protected global::System.Web.UI.WebControls.Label lblCompValue;
    
    protected global::System.Web.UI.WebControls.Label lblAmtValue;
    
    protected global::System.Web.UI.WebControls.Button btn_Reorder;
    
    protected global::System.Web.UI.WebControls.Panel Panel2;
    
    protected global::System.Web.UI.UpdatePanel UpdatePanel;
}
