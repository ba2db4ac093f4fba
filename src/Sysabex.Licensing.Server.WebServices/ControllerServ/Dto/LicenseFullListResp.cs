/*
 * Response returning full license details, not short summaries, with the ResponseBase result; the
 * list starts empty rather than null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class LicenseFullListResp:ResponseBase
  {
    [DataMember]
    public IList<LicenseInfo> Licenses = new List<LicenseInfo>();
  }
}
