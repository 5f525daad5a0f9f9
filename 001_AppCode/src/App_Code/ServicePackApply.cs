/*
 * Carries a version string, an error flag and an error message; each explicit Name fixes its
 * serialized member name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.ServiceModel;

[DataContract]
public class ServicePackApply
{
    [DataMember(Name = "Version")]
    public string Version { get; set; }

    [DataMember(Name = "Error")]
    public bool Error { get; set; }

    [DataMember(Name = "ErrorMessage")]
    public string ErrorMessage { get; set; }
}
