/*
 * Response returning one product with the ResponseBase result; Product stays null until set.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.Common;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
  [DataContract]
  public class ProductResp: ResponseBase
  {
    [DataMember]
    public ProductInfo Product;
  }
}
