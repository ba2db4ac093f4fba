/*
 * Wraps a license identifier for transfer. It converts implicitly to string, giving null for a
 * null id, and prints as its identifier.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.License
{
    [DataContract]
    public class LicenseId
    {
        [DataMember]
        public string Identifier;

        public LicenseId(string identifier)
        {
            Identifier = identifier;
        }

        public static implicit operator string(LicenseId id)
        {
            return id == null ? null : id.Identifier;
        }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
