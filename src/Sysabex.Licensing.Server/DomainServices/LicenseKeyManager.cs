using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sysabex.Licensing.Server.Entities;

namespace Sysabex.Licensing.Server.DomainServices
{
    /// <summary>
    /// Reads the farm keys that installed products send and signs the license keys they get back.
    /// </summary>
    public class LicenseKeyManager
    {
        public class FarmKeyDto
        {
            public string FarmId;

            public string FarmKeyRaw;

            public string Parameters;

            public string Version;

            public DateTime TimeStamp;
        }

        /// <summary>
        /// farmKeyRaw is Base64 of the UTF-8 text "FarmId;Version;TimeStamp;Parameters" (TimeStamp ISO 8601);
        /// null when it is anything else.
        /// </summary>
        public static FarmKeyDto ParseFarmKey(string farmKeyRaw)
        {
            string[] parts;
            try
            {
                parts = Encoding.UTF8.GetString(Convert.FromBase64String(farmKeyRaw)).Split(new[] { ';' }, 4);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException)
            {
                return null;
            }

            DateTime timeStamp;
            if (parts.Length != 4 || parts[0].Length == 0
                || !DateTime.TryParse(parts[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out timeStamp))
                return null;

            return new FarmKeyDto
            {
                FarmId = parts[0],
                FarmKeyRaw = farmKeyRaw,
                Version = parts[1],
                TimeStamp = timeStamp,
                Parameters = parts[3]
            };
        }

        /// <summary>
        /// The text "LicenseId;ProductId;FarmId;Name=Value;..." signed with the private key of the settings.
        /// </summary>
        public static string CreateLicenseKey(string licenseId, string productId, string farmId, IEnumerable<ParamValue> parameters)
        {
            var fields = new[] { licenseId, productId, farmId }.Concat(parameters.Select(p => p.Name + "=" + p.Value));
            byte[] data = Encoding.UTF8.GetBytes(string.Join(";", fields));
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(ConfigurationManager.AppSettings["LicenseKeyPrivateKey"]);
                byte[] signature = rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                return Convert.ToBase64String(data) + "." + Convert.ToBase64String(signature);
            }
        }
    }
}
