/*
 * Response carrying license definition summaries with the shared ResponseBase result; the list
 * starts empty rather than null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class LicenseDefListResp : ResponseBase
  {
    [DataMember]
    public IList<LicenseDefShortInfo> LicenseDefs = new List<LicenseDefShortInfo>();
  }
}
