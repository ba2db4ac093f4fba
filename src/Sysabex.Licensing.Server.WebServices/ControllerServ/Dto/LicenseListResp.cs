/*
 * Paged response of license summaries: Licenses starts as an empty list, and Pager and TotalCount
 * travel alongside it with the ResponseBase result.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class LicenseListResp : ResponseBase
  {
    [DataMember]
    public IList<LicenseShortInfo> Licenses = new List<LicenseShortInfo>();

    [DataMember]
    public Pager Pager;

    [DataMember]
    public int TotalCount;
  }
}
