using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.License;

namespace Sysabex.Licensing.Server.Services.Dto.Activation
{
    [DataContract]
    public class LicenseKeyInfo
    {
        [DataMember]
        public LicenseId LicenseId;

        [DataMember]
        public string FarmId;

        /// <summary>
        /// Base64 of the key's text, a dot, Base64 of its RSA signature (SHA-256, PKCS#1).
        /// </summary>
        [DataMember]
        public string Key;
    }
}
