/*
 * Entity keyed by Identifier, with owned description texts; products link to it through
 * ProductSolutionTemp.
 */
using System.Collections.Generic;

namespace Sysabex.Licensing.Server.Entities
{
    public class SolutionTemp
    {
        public string Identifier { get; set; }

        public ICollection<DescriptionText> Texts { get; set; } = new List<DescriptionText>();
    }
}
