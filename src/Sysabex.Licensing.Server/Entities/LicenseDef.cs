/*
 * Entity of a license definition for one product, with texts and successive parameter sets; the
 * set with the highest Id is current. The parameter sets load lazily through the loader that EF
 * Core hands to the private constructor when it materializes a definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Sysabex.Licensing.Server.Entities
{
    public class LicenseDef
    {
        private ICollection<SubLicenseDef> m_SubLicenseDefs = new List<SubLicenseDef>();

        public LicenseDef()
        {
        }

        private LicenseDef(ILazyLoader lazyLoader)
        {
            LazyLoader = lazyLoader;
        }

        private ILazyLoader LazyLoader { get; set; }

        public string Identifier { get; set; }

        public string ProductIdentifier { get; set; }

        public DateTime CreatedDate { get; set; }

        public ICollection<DescriptionText> Texts { get; set; } = new List<DescriptionText>();

        /// <summary>
        /// Successive versions of the parameters; the newest is current.
        /// </summary>
        public ICollection<SubLicenseDef> SubLicenseDefs
        {
            get { return LazyLoader.Load(this, ref m_SubLicenseDefs); }
            set { m_SubLicenseDefs = value; }
        }

        public SubLicenseDef CurrentSubLicenseDef
        {
            // With Ids 2, 9 and 4 the result is the set with Id 9. Last throws when the definition
            // has no sets.
            get { return SubLicenseDefs.OrderBy(s => s.Id).Last(); }
        }
    }
}
