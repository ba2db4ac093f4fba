/*
 * Data contract for a solution template: its identifier and description. Validation requires a
 * non-null identifier whose text is not empty, and it throws on any failure rather than returning
 * a result.
 */
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.Common;

namespace Sysabex.Licensing.Server.Services.Dto.Product
{
    [DataContract]
    public class SolutionTempInfo
    {
        [DataMember]
        public SolutionTempIdInfo Identifier;

        [DataMember]
        public DescriptionInfo Description = new DescriptionInfo();

        public void ValidateRequest()
        {
            var result = new ValidationResult("solutionTempInfo");
            if (result.NotNull(Identifier, "Identifier"))
                result.NotEmpty(Identifier.Identifier, "Identifier");
            result.ThrowOnAnyResult();
        }
    }
}
