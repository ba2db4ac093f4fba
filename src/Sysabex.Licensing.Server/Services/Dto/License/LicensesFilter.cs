/*
 * Criteria for a license listing: a product, a license definition and the page to return.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services.Dto.License
{
    [DataContract]
    public class LicensesFilter
    {
        [DataMember]
        public ProductIdInfo Product;

        [DataMember]
        public LicenseDefId LicenseDef;

        [DataMember]
        public Pager Pager;
    }
}
