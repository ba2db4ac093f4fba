/*
 * Entity of one issued license, holding its definition, creation data, the farm it is activated on
 * and successive parameter sets. The definition and sub-licenses load lazily through an
 * ILazyLoader that EF Core hands to the private constructor. Activate binds a free license to a
 * farm, accepts a repeat from the same farm and refuses any other farm. The caller has to save the
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.DomainServices;

namespace Sysabex.Licensing.Server.Entities
{
    public class License
    {
        private LicenseDef m_LicenseDef;

        private ICollection<SubLicense> m_SubLicenses = new List<SubLicense>();

        public License()
        {
        }

        /// <summary>
        /// EF Core uses this constructor when it materializes a license, so only loaded entities
        /// carry a loader.
        /// </summary>
        private License(ILazyLoader lazyLoader)
        {
            LazyLoader = lazyLoader;
        }

        private ILazyLoader LazyLoader { get; set; }

        public string Identifier { get; set; }

        public string LicenseDefIdentifier { get; set; }

        public LicenseDef LicenseDef
        {
            // Load asks the loader to fill the field on first access, then returns the field.
            get { return LazyLoader.Load(this, ref m_LicenseDef); }
            set { m_LicenseDef = value; }
        }

        public string Comment { get; set; }

        public DateTime CreatedDate { get; set; }

        public string FarmId { get; set; }

        public string FarmKeyRaw { get; set; }

        public DateTime? ActivationDate { get; set; }

        public string ActivationComment { get; set; }

        /// <summary>
        /// Successive versions of the parameters; the newest is current.
        /// </summary>
        public ICollection<SubLicense> SubLicenses
        {
            get { return LazyLoader.Load(this, ref m_SubLicenses); }
            set { m_SubLicenses = value; }
        }

        public SubLicense CurrentSubLicense
        {
            // The newest version is the one with the highest Id; for example, Ids 3, 7 and 5 give
            // 7. Last throws when there is no sub-license.
            get { return SubLicenses.OrderBy(s => s.Id).Last(); }
        }

        public LicenseActivationResult Activate(LicenseKeyManager.FarmKeyDto key, string comment)
        {
            // A null FarmId means the license is free; this first activation records the farm, the
            // raw key, the local time and the comment.
            if (FarmId == null)
            {
                FarmId = key.FarmId;
                FarmKeyRaw = key.FarmKeyRaw;
                ActivationDate = DateTime.Now;
                ActivationComment = comment;
            }
            else if (FarmId != key.FarmId)
            {
                return new LicenseActivationResult(LicenseActivationError.ActivatedOnAnotherFarm,
                    "License '{0}' is activated on another farm".StrFormat(Identifier));
            }
            // Reached by a first activation and by a repeat from the same farm; a repeat keeps the
            // original date and comment.
            return new LicenseActivationResult(true);
        }
    }
}
