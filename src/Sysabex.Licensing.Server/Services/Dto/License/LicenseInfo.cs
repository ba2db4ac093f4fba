/*
 * Transfer form of a full license: identity, definition, comment, parameters, creation data and
 * activation data. ValidateRequest checks only that Identifier and LicenseDef are present with
 * non-empty identifiers. It returns null when both are, and otherwise the messages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;

namespace Sysabex.Licensing.Server.Services.Dto.License
{
    [DataContract]
    public class LicenseInfo
    {
        [DataMember]
        public LicenseId Identifier;

        [DataMember]
        public LicenseDefId LicenseDef;

        [DataMember]
        public string Comment;

        [DataMember]
        public IList<LicParamInfo> Parameters = new List<LicParamInfo>();

        [DataMember]
        public DateTime CreatedDate;

        [DataMember]
        public string FarmId;

        [DataMember]
        public DateTime? ActivationDate;

        [DataMember]
        public string ActivationComment;

        public ValidationResult ValidateRequest(string name, ValidationType validationType, ISession session)
        {
            var result = new ValidationResult(name);
            // NotNull guards the dereference: a null Identifier adds one message and skips the
            // emptiness check, and LicenseDef below is handled the same way.
            if (result.NotNull(Identifier, "Identifier"))
                result.NotEmpty(Identifier.Identifier, "Identifier");
            if (result.NotNull(LicenseDef, "LicenseDef"))
                result.NotEmpty(LicenseDef.Identifier, "LicenseDef");
            return result.ResultOrNull();
        }
    }
}
