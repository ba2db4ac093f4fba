/*
 * Serves installed products that identify themselves by product key. It activates a license on a
 * farm, lists the licenses a farm may use and returns a signed key for an activated license.
 * ActivateLicense reports failures as LicenseActivationResult values, while the two queries throw
 * LicenseActivationEx. Every lookup goes through the thread's current session, and a license
 * belongs to a product through its definition's ProductIdentifier.
 */
using System.Collections.Generic;
using System.Linq;
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.DomainServices;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Base;
using Sysabex.Licensing.Server.Services.Dto.Activation;
using Sysabex.Licensing.Server.Services.Dto.License;

namespace Sysabex.Licensing.Server.Services
{
    /// <summary>
    /// Services for installed products, which name themselves by their product key.
    /// </summary>
    public class ActivationServ : ServiceBase
    {
        /// <summary>
        /// The checks run in order: product, then license, then farm key. The first one that fails
        /// decides the error. SubmitChanges runs after every Activate call, including a refusal
        /// that changed nothing.
        /// </summary>
        public LicenseActivationResult ActivateLicense(string productKey, string farmKeyRaw, LicenseId licenseId, string comment)
        {
            var product = FindProduct(productKey);
            if (product == null)
                return new LicenseActivationResult(LicenseActivationError.UnknownProduct, "Unknown product key '{0}'".StrFormat(productKey));

            // The license must belong to this product; an identifier of another product's license
            // gives UnknownLicense.
            var license = FindLicense(product, licenseId);
            if (license == null)
                return new LicenseActivationResult(LicenseActivationError.UnknownLicense, "Unknown license '{0}'".StrFormat(licenseId));

            var key = LicenseKeyManager.ParseFarmKey(farmKeyRaw);
            if (key == null)
                return new LicenseActivationResult(LicenseActivationError.InvalidFarmKey, "Invalid farm key");

            var result = license.Activate(key, comment);
            Session.SubmitChanges();
            return result;
        }

        /// <summary>
        /// The product's licenses that are free or activated on that farm.
        /// </summary>
        public IList<LicenseShortInfo> GetAvailableLicenses(string productKey, string farmKeyRaw)
        {
            var key = LicenseKeyManager.ParseFarmKey(farmKeyRaw);
            if (key == null)
                throw new LicenseActivationEx("Invalid farm key");

            // The farm filter runs in the database query, and ToList ends that query before
            // ToShortInfo converts each license. Example: for farm A, license L1 free, L2 on A and
            // L3 on B, the result is L1 and L2, ordered by identifier.
            return LicensesOf(LoadProduct(productKey)).Where(l => l.FarmId == null || l.FarmId == key.FarmId)
                .OrderBy(l => l.Identifier).ToList().Select(LicenseServ.ToShortInfo).ToList();
        }

        public LicenseKeyInfo GetLicenseKey(string productKey, LicenseId licenseId)
        {
            var product = LoadProduct(productKey);
            var license = FindLicense(product, licenseId);
            // A license that is missing, or that has no farm yet, gets no key.
            if (license == null || license.FarmId == null)
                throw new LicenseActivationEx("License '{0}' is not activated".StrFormat(licenseId));

            return new LicenseKeyInfo
            {
                LicenseId = new LicenseId(license.Identifier),
                FarmId = license.FarmId,
                Key = LicenseKeyManager.CreateLicenseKey(license.Identifier, product.Identifier, license.FarmId,
                    license.CurrentSubLicense.Parameters.OrderBy(p => p.Id))
            };
        }

        private Product FindProduct(string productKey)
        {
            return Source<Product>().SingleOrDefault(p => p.ProductKey == productKey);
        }

        private Product LoadProduct(string productKey)
        {
            var product = FindProduct(productKey);
            if (product == null)
                throw new LicenseActivationEx("Unknown product key '{0}'".StrFormat(productKey));
            return product;
        }

        private License FindLicense(Product product, LicenseId licenseId)
        {
            // A null licenseId looks for a null identifier, which matches no license because
            // Identifier is the key.
            string identifier = licenseId == null ? null : licenseId.Identifier;
            return LicensesOf(product).SingleOrDefault(l => l.Identifier == identifier);
        }

        private IQueryable<License> LicensesOf(Product product)
        {
            string productId = product.Identifier;
            // The condition follows the LicenseDef navigation, which EF Core translates into a
            // join on the definition.
            return Source<License>().Where(l => l.LicenseDef.ProductIdentifier == productId);
        }
    }
}
