/*
 * Data contract for a product: its identifier, product key and description. Validation requires a
 * non-null identifier with non-empty text and a non-empty product key. It throws through
 * ThrowOnAnyResult instead of returning the result to the caller.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common;

namespace Sysabex.Licensing.Server.Services.Dto.Product
{
    [DataContract]
    public class ProductInfo
    {
        [DataMember]
        public ProductIdInfo Identifier;

        /// <summary>
        /// Key that the installed product sends to the Activator.
        /// </summary>
        [DataMember]
        public string ProductKey;

        [DataMember]
        public DescriptionInfo Description = new DescriptionInfo();

        public void ValidateRequest()
        {
            var result = new ValidationResult("prodInfo");
            if (result.NotNull(Identifier, "Identifier"))
                result.NotEmpty(Identifier.Identifier, "Identifier");
            result.NotEmpty(ProductKey, "ProductKey");
            result.ThrowOnAnyResult();
        }
    }
}
