/*
 * Data contract wrapping a license definition's identifier string. It converts implicitly to that
 * string and can check that the identifier is not empty.
 */
using System.Runtime.Serialization;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Services.Dto.Common;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    [DataContract]
    public class LicenseDefId
    {
        [DataMember]
        public string Identifier;

        public LicenseDefId(string identifier)
        {
            Identifier = identifier;
        }

        /// <summary>
        /// A null id converts to a null string rather than throwing.
        /// </summary>
        public static implicit operator string(LicenseDefId id)
        {
            return id == null ? null : id.Identifier;
        }

        /// <summary>
        /// Checks only that the identifier is not empty; the validation type and session are not
        /// consulted.
        /// </summary>
        public ValidationResult ValidateRequest(string name, ValidationType validationType, ISession session)
        {
            var result = new ValidationResult(name);
            result.NotEmpty(Identifier, "Identifier");
            return result.ResultOrNull();
        }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
