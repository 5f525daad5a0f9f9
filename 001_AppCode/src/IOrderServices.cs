/*
 * Declares a WCF REST contract for ordering clients. GET operations bind every argument as a
 * string path segment from their UriTemplate and return lists of data-contract records as JSON.
 * PlaceOrder, PlaceReceipt and WOServicePackApply accept a bare JSON body by POST. Products is a
 * plain class of public string fields.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Configuration;
using System.Web.Services;

using System.Data.SqlClient;

/// <summary>
/// Every field, price and outstanding included, is a string.
/// </summary>
public class Products
{
    public string Code;
    public string name;
    public string Price;
    public string Outstanding;
}

//---------------Db Services-----------------
#region "Services Functions"
[ServiceContract]
public interface IOrderService
{
    /// <summary>
    /// UserID is bound from the {UserID} path segment, so it always arrives as a string.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "/GetUserDetails/{UserID}",
      RequestFormat = WebMessageFormat.Json,
      ResponseFormat = WebMessageFormat.Json)]
    List<userMaster> GetUserDetails(string UserID);

    [OperationContract]
    [WebGet(UriTemplate = "/GetCustomerDetails/{CustID}/{UserID}",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<CustomerMaster> GetCustomerDetails(string CustID,string UserID);

    [OperationContract]
    [WebGet(UriTemplate = "/GetProductDetails/{ProdID}",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<ProductMaster> GetProductDetails(string ProdID);

    /// <summary>
    /// A bare body style means the request JSON is the LOrderContract itself, not wrapped under a
    /// parameter name; the reply is a single JSON string.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "PlaceOrder", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
    string PlaceOrder(LOrderContract order);

    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "PlaceReceipt", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
    string PlaceReceipt(LReceipt order);

    /// <summary>
    /// The template takes no parameters and ends in a slash.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "/GetCompanyDetails/",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<CompanyMaster> GetCompanyDetails();

    /// <summary>
    /// All three values, including the LastTS timestamp, are path segments, so a request must
    /// supply each one for the template to match.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "/GetOutstandingSummary/{LastTS}/{UserID}/{CustCode}",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<OutstandingSummary> GetOutstandingSummary(string LastTS, string UserID, string CustCode);

    [OperationContract]
    [WebGet(UriTemplate = "/GetOutstandingDetail/{CustCode}/{CompanyID}",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<OutstandingDetail> GetOutstandingDetail(string CustCode, string CompanyID);

    /// <summary>
    /// LastTS arrives as text from the path and is not parsed by this contract.
    /// </summary>
    [OperationContract]
    [WebGet(UriTemplate = "/GetConfigurationData/{LastTS}",
          RequestFormat = WebMessageFormat.Json,
          ResponseFormat = WebMessageFormat.Json)]
    List<ConfigurationData> GetConfigurationData(string LastTS);

    /// <summary>
    /// Takes and returns the same ServicePackApply shape, whose explicit names fix the JSON keys as
    /// Version, Error and ErrorMessage.
    /// </summary>
    [OperationContract]
    [WebInvoke(Method = "POST", UriTemplate = "WOServicePackApply", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json)]
    ServicePackApply WOServicePackApply(ServicePackApply sp);
}
#endregion
