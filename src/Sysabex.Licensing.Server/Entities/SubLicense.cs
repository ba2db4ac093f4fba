/*
 * One version of a license's parameters; the version with the highest Id is current.
 */
using System;
using System.Collections.Generic;

namespace Sysabex.Licensing.Server.Entities
{
    public class SubLicense
    {
        public long Id { get; set; }

        public DateTime CreatedDate { get; set; }

        public ICollection<ParamValue> Parameters { get; set; } = new List<ParamValue>();
    }
}
