/*
 * Credentials sent as the first argument of controller and dev service calls.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.WebServices.InfoObjs
{
  [DataContract]
  public class MethodCred
  {
    [DataMember]
    public string PasswordRaw;

    [DataMember]
    public string UserName;
  }
}
