/*
 * Response returning one full license definition with the ResponseBase result; LicenseDef stays
 * null until set.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class LicenseDefResp: ResponseBase
  {
    [DataMember]
    public LicenseDefInfo LicenseDef;
  }
}
