/*
 * Data contract for a user record: id, name, password, birthday held as a string, a rateless
 * allowance value and rep name, all serialized.
 */
using System.Web;
using System.Runtime.Serialization;

[DataContract]
public class userMaster
{
    [DataMember]
    public int Uid { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string Password { get; set; }
    [DataMember]
    public string birthday { get; set; }
    [DataMember]
    public double AllowRatelessPre { get; set; }
    [DataMember]
    public string RepName { get; set; }

}
