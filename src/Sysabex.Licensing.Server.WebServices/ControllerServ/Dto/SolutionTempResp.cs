/*
 * Response returning one solution template with the ResponseBase result; SolutionTemplate stays
 * null until set.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class SolutionTempResp: ResponseBase
  {
    [DataMember]
    public SolutionTempInfo SolutionTemplate;
  }
}
