/*
 * Serialized summary of a license definition, giving its identifier, its product and its
 * description texts, without the parameter values that the full definition carries.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    [DataContract]
    public class LicenseDefShortInfo
    {
        [DataMember]
        public LicenseDefId Identifier;

        [DataMember]
        public ProductIdInfo Product;

        [DataMember]
        public DescriptionInfo Description;
    }
}
