/*
 * Data contract holding a product's identifier; ToString returns that identifier.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.Product
{
    [DataContract]
    public class ProductIdInfo
    {
        [DataMember]
        public string Identifier;

        public override string ToString()
        {
            return Identifier;
        }
    }
}
