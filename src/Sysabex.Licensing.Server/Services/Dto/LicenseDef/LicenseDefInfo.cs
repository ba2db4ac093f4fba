/*
 * Data contract for a full license definition: its identifier, owning product, description texts,
 * parameters and creation date. Validation first checks the identifier without touching the data
 * store. It then queries the store: adding requires the referenced product to exist, and updating
 * requires the definition itself to exist. Description and Parameters start as empty objects, so a
 * new instance can be filled in directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    [DataContract]
    public class LicenseDefInfo
    {
        [DataMember]
        public LicenseDefId Identifier;

        [DataMember]
        public ProductIdInfo Product;

        [DataMember]
        public DescriptionInfo Description = new DescriptionInfo();

        [DataMember]
        public IList<LicParamInfo> Parameters = new List<LicParamInfo>();

        [DataMember]
        public DateTime CreatedDate;

        /// <summary>
        /// Add needs an identifier and an existing product, update an existing identifier;
        /// looks them up in the given session, or in one of its own when none is given.
        /// </summary>
        public ValidationResult ValidateRequest(string name, ValidationType validationType, ISession session)
        {
            var result = new ValidationResult(name);
            if (result.NotNull(Identifier, "Identifier"))
                result.NotEmpty(Identifier.Identifier, "Identifier");
            // Returning early keeps the lookups below from dereferencing a missing Identifier.
            if (result.AnyResult())
                return result;

            // A session of its own is opened only when the caller passed none, and it is disposed
            // at the end of the block. A using statement on a null reference is allowed and
            // disposes nothing, so a caller's session stays open.
            using (ISession ownSession = session == null ? SessionFactory.OpenSession() : null)
            {
                ISession source = session ?? ownSession;
                string licDefId = Identifier.Identifier;
                string productId = Product == null ? null : Product.Identifier;
                // Each check runs for one validation type only. An add does not check whether the
                // definition already exists, and an update does not check the product.
                if (validationType == ValidationType.LicenseDef_Add
                    && !source.GetDataSource<Entities.Product>().Any(p => p.Identifier == productId))
                    result.AddMessage("Product '{0}' does not exist".StrFormat(productId));
                if (validationType == ValidationType.LicenseDef_Update
                    && !source.GetDataSource<Entities.LicenseDef>().Any(d => d.Identifier == licDefId))
                    result.AddMessage("License definition '{0}' does not exist".StrFormat(licDefId));
            }
            return result.ResultOrNull();
        }
    }
}
