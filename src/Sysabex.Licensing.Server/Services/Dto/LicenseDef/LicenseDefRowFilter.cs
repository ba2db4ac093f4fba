/*
 * Filter for license definition lists; LicenseDefTests pass a product to keep only that product's
 * definitions.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    [DataContract]
    public class LicenseDefRowFilter
    {
        [DataMember]
        public ProductIdInfo Product;
    }
}
