/*
 * Manages license definitions and licenses on the shared session, mapping entities to and from
 * data contracts. Parameter values are versioned: adding a definition or license creates its first
 * SubLicenseDef or SubLicense, and each update appends another. Reads take parameters from
 * CurrentSubLicenseDef or CurrentSubLicense, and older versions stay stored. Writes end with
 * Session.SubmitChanges. The Load helpers use Single, so operations on an unknown identifier
 * throw, while GetLicenseDef and GetLicense return null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Base;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services
{
    public class LicenseServ : ServiceBase
    {
        #region license definitions

        public IList<LicParamTypeInfo> GetLicenseParameterTypes()
        {
            // Sorted by name in the query; the projection to contracts runs in memory on the
            // loaded list.
            return Source<LicParamType>().OrderBy(t => t.Name).ToList()
                .Select(t => new LicParamTypeInfo { Name = t.Name }).ToList();
        }

        /// <summary>
        /// A new, unsaved definition for the product with one empty parameter per parameter type.
        /// </summary>
        public LicenseDefInfo GetTemplate(ProductIdInfo productId)
        {
            string prodId = productId.Identifier;
            // Single throws when no product has this identifier, so a template is never built for
            // an unknown product.
            var product = Source<Product>().Single(p => p.Identifier == prodId);
            // The Identifier stays null for the caller to fill in. Parameters follow the name
            // order of the types, and their values are null.
            return new LicenseDefInfo
            {
                Product = new ProductIdInfo { Identifier = product.Identifier },
                Parameters = GetLicenseParameterTypes().Select(t => new LicParamInfo { Name = t.Name }).ToList(),
                CreatedDate = DateTime.Now
            };
        }

        public LicenseDefId AddLicenseDef(LicenseDefInfo licenseDef)
        {
            var def = new Entities.LicenseDef
            {
                Identifier = licenseDef.Identifier.Identifier,
                ProductIdentifier = licenseDef.Product.Identifier,
                CreatedDate = DateTime.Now
            };
            UpdateTexts(def.Texts, licenseDef.Description, true);
            // The first version reuses the definition's CreatedDate, so both carry the same
            // timestamp. Null Parameters give a version with no values.
            def.SubLicenseDefs.Add(new SubLicenseDef { CreatedDate = def.CreatedDate, Parameters = ToParamValues(licenseDef.Parameters) });
            Source<Entities.LicenseDef>().Add(def);
            Session.SubmitChanges();
            return new LicenseDefId(def.Identifier);
        }

        /// <summary>
        /// Updates the texts and appends a version holding the new parameters.
        /// </summary>
        public void UpdateLicenseDef(LicenseDefInfo licenseDef, bool removeNotExistngLanguages)
        {
            // Single throws for an unknown identifier. The product identifier and CreatedDate are
            // not changed by an update.
            var def = LoadLicenseDef(licenseDef.Identifier);
            UpdateTexts(def.Texts, licenseDef.Description, removeNotExistngLanguages);
            // Earlier versions are kept rather than overwritten.
            def.SubLicenseDefs.Add(new SubLicenseDef { CreatedDate = DateTime.Now, Parameters = ToParamValues(licenseDef.Parameters) });
            Session.SubmitChanges();
        }

        public LicenseDefInfo GetLicenseDef(LicenseDefId licDefId, LangFilterInfo langFilter)
        {
            string identifier = licDefId.Identifier;
            var def = Source<Entities.LicenseDef>().SingleOrDefault(d => d.Identifier == identifier);
            if (def == null)
                return null;

            // CreatedDate is the definition's own date, not that of its current parameter version.
            return new LicenseDefInfo
            {
                Identifier = new LicenseDefId(def.Identifier),
                Product = new ProductIdInfo { Identifier = def.ProductIdentifier },
                Description = ToDescriptionInfo(def.Texts, langFilter),
                Parameters = ToParamInfos(def.CurrentSubLicenseDef.Parameters),
                CreatedDate = def.CreatedDate
            };
        }

        public IList<LicenseDefShortInfo> GetLicenseDefs(LicenseDefRowFilter rowFilter, LangFilterInfo langFilter)
        {
            IQueryable<Entities.LicenseDef> defs = Source<Entities.LicenseDef>();
            // A null filter, or a filter without a product, returns every definition.
            if (rowFilter != null && rowFilter.Product != null)
            {
                string prodId = rowFilter.Product.Identifier;
                defs = defs.Where(d => d.ProductIdentifier == prodId);
            }
            return ToShortInfos(defs, langFilter);
        }

        public IList<LicenseDefShortInfo> GetLicenseDefs(IList<LicenseDefId> licDefIds, LangFilterInfo langFilter)
        {
            // Throws when licDefIds or any element of it is null. The result follows identifier
            // order, not input order. Unknown or repeated identifiers add no rows, since Contains
            // only filters.
            var identifiers = licDefIds.Select(i => i.Identifier).ToList();
            return ToShortInfos(Source<Entities.LicenseDef>().Where(d => identifiers.Contains(d.Identifier)), langFilter);
        }

        public void DeleteLicenseDef(LicenseDefId licDefId)
        {
            // Single throws for an unknown identifier, so nothing is removed or submitted.
            Source<Entities.LicenseDef>().Remove(LoadLicenseDef(licDefId));
            Session.SubmitChanges();
        }

        #endregion

        #region licenses

        /// <summary>
        /// A new, unsaved license of the definition with its current parameters.
        /// </summary>
        public LicenseInfo GetTemplate(LicenseDefId licDefId)
        {
            // The license Identifier stays null. Parameters are copied from the definition's
            // current version as starting values the caller may change before AddLicense.
            var def = LoadLicenseDef(licDefId);
            return new LicenseInfo
            {
                LicenseDef = new LicenseDefId(def.Identifier),
                Parameters = ToParamInfos(def.CurrentSubLicenseDef.Parameters),
                CreatedDate = DateTime.Now
            };
        }

        public LicenseId AddLicense(LicenseInfo licenseInfo)
        {
            var license = new Entities.License
            {
                Identifier = licenseInfo.Identifier.Identifier,
                LicenseDefIdentifier = licenseInfo.LicenseDef.Identifier,
                Comment = licenseInfo.Comment,
                CreatedDate = DateTime.Now
            };
            // The first version shares the license's CreatedDate; null Parameters give an empty
            // version.
            license.SubLicenses.Add(new SubLicense { CreatedDate = license.CreatedDate, Parameters = ToParamValues(licenseInfo.Parameters) });
            Source<Entities.License>().Add(license);
            Session.SubmitChanges();
            return new LicenseId(license.Identifier);
        }

        /// <summary>
        /// Appends a version holding the new parameters.
        /// </summary>
        public void UpdateLicense(LicenseInfo licenseInfo)
        {
            // Only the parameters change here. The comment goes through UpdateLicenseComment, and
            // the activation fields are left as they are.
            var license = LoadLicense(licenseInfo.Identifier);
            license.SubLicenses.Add(new SubLicense { CreatedDate = DateTime.Now, Parameters = ToParamValues(licenseInfo.Parameters) });
            Session.SubmitChanges();
        }

        public void UpdateLicenseComment(LicenseId licenseId, string comment)
        {
            // Throws for an unknown identifier; a null comment is stored as null.
            LoadLicense(licenseId).Comment = comment;
            Session.SubmitChanges();
        }

        public void DeleteLicense(LicenseId licenseId)
        {
            Source<Entities.License>().Remove(LoadLicense(licenseId));
            Session.SubmitChanges();
        }

        /// <summary>
        /// The license, or null for an unknown id.
        /// </summary>
        public LicenseInfo GetLicense(LicenseId licenseId)
        {
            string identifier = licenseId.Identifier;
            var license = Source<Entities.License>().SingleOrDefault(l => l.Identifier == identifier);
            if (license == null)
                return null;

            // Unlike ToShortInfo, this includes the current version's parameters and the
            // activation date and comment.
            return new LicenseInfo
            {
                Identifier = new LicenseId(license.Identifier),
                LicenseDef = new LicenseDefId(license.LicenseDefIdentifier),
                Comment = license.Comment,
                Parameters = ToParamInfos(license.CurrentSubLicense.Parameters),
                CreatedDate = license.CreatedDate,
                FarmId = license.FarmId,
                ActivationDate = license.ActivationDate,
                ActivationComment = license.ActivationComment
            };
        }

        /// <summary>
        /// The page of the licenses that match the filter, and how many match.
        /// </summary>
        public PagedResult<LicenseShortInfo> GetLicenses(LicensesFilter filter)
        {
            IQueryable<Entities.License> licenses = Source<Entities.License>();
            // Without a filter or pager, every license is returned and Total equals the list's
            // length.
            var pager = filter == null ? null : filter.Pager;
            if (filter != null && filter.Product != null)
            {
                string prodId = filter.Product.Identifier;
                // Filters combine: with both product and definition set, a license must match
                // both.
                licenses = licenses.Where(l => l.LicenseDef.ProductIdentifier == prodId);
            }
            if (filter != null && filter.LicenseDef != null)
            {
                string licDefId = filter.LicenseDef.Identifier;
                licenses = licenses.Where(l => l.LicenseDefIdentifier == licDefId);
            }

            // Total counts all matches before paging. For example, 45 matches with PageSize 20
            // give Total 45 and at most 20 rows.
            var result = new PagedResult<LicenseShortInfo> { Total = licenses.Count(), PageInfo = pager };
            // Ordering before Skip and Take keeps the page boundaries consistent between calls.
            licenses = licenses.OrderBy(l => l.Identifier);
            if (pager != null)
                licenses = licenses.Skip(pager.PageIndex * pager.PageSize).Take(pager.PageSize);
            // Mapping to contracts runs in memory, after the page is loaded.
            result.Result = licenses.ToList().Select(ToShortInfo).ToList();
            return result;
        }

        /// <summary>
        /// Reads the product through the license's LicenseDef navigation. Parameters and activation
        /// date and comment are not included.
        /// </summary>
        internal static LicenseShortInfo ToShortInfo(Entities.License license)
        {
            return new LicenseShortInfo
            {
                Identifier = new LicenseId(license.Identifier),
                LicenseDef = new LicenseDefId(license.LicenseDefIdentifier),
                Product = new ProductIdInfo { Identifier = license.LicenseDef.ProductIdentifier },
                Comment = license.Comment,
                CreatedDate = license.CreatedDate,
                FarmId = license.FarmId
            };
        }

        #endregion

        private Entities.LicenseDef LoadLicenseDef(LicenseDefId licDefId)
        {
            string identifier = licDefId.Identifier;
            // Single throws when no definition, or more than one, has this identifier; callers
            // rely on this instead of checking for null.
            return Source<Entities.LicenseDef>().Single(d => d.Identifier == identifier);
        }

        private Entities.License LoadLicense(LicenseId licenseId)
        {
            string identifier = licenseId.Identifier;
            // Like LoadLicenseDef, this throws unless exactly one license has the identifier.
            return Source<Entities.License>().Single(l => l.Identifier == identifier);
        }

        private static IList<LicenseDefShortInfo> ToShortInfos(IQueryable<Entities.LicenseDef> defs, LangFilterInfo langFilter)
        {
            // Sorted in the query; descriptions are built in memory after ToList, filtered by the
            // language filter.
            return defs.OrderBy(d => d.Identifier).ToList().Select(d => new LicenseDefShortInfo
            {
                Identifier = new LicenseDefId(d.Identifier),
                Product = new ProductIdInfo { Identifier = d.ProductIdentifier },
                Description = ToDescriptionInfo(d.Texts, langFilter)
            }).ToList();
        }

        private static IList<LicParamInfo> ToParamInfos(IEnumerable<ParamValue> parameters)
        {
            // Parameters come back ordered by their Id rather than by name.
            return parameters.OrderBy(p => p.Id).Select(p => new LicParamInfo { Name = p.Name, Value = p.Value }).ToList();
        }

        private static ICollection<ParamValue> ToParamValues(IEnumerable<LicParamInfo> parameters)
        {
            // A null list gives an empty collection. Names and values are copied as given, so a
            // name that matches no parameter type is still stored.
            return (parameters ?? new List<LicParamInfo>()).Select(p => new ParamValue { Name = p.Name, Value = p.Value }).ToList();
        }
    }
}
