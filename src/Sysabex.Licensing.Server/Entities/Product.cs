/*
 * Product with its unique product key, by which installed products name themselves, and its
 * description texts.
 */
using System.Collections.Generic;

namespace Sysabex.Licensing.Server.Entities
{
    public class Product
    {
        public string Identifier { get; set; }

        public string ProductKey { get; set; }

        public ICollection<DescriptionText> Texts { get; set; } = new List<DescriptionText>();
    }
}
