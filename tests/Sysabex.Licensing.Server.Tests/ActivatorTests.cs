/*
 * Tests the activator web service, which installed products call with a product key and a farm
 * key. Each test starts from products P1/K1 and P2/K2, definitions D1 of P1 and D2 of P2, licenses
 * L1–L3 of D1 and L4 of D2. Activations bind a license to a farm, and the Controller reads the
 * license back to check the result. Errors come back as responses with codes, not as exceptions,
 * and a failed call leaves every license as it was.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Dto.License;
using Xunit;

namespace Sysabex.Licensing.Server.Tests
{
    public class ActivatorTests : TestBase
    {
        private static readonly LicenseId L1 = new LicenseId("L1");

        private readonly WebServices.ActivatorServ.Activator m_Activator = new WebServices.ActivatorServ.Activator();

        /// <summary>
        /// xUnit runs the constructor before each fact, so every test starts from these four
        /// unbound licenses.
        /// </summary>
        public ActivatorTests()
        {
            AddProduct("P1", "K1");
            AddProduct("P2", "K2");
            AddLicenseDef("D1", "P1");
            AddLicenseDef("D2", "P2");
            AddLicense("L1", "D1");
            AddLicense("L2", "D1");
            AddLicense("L3", "D1");
            AddLicense("L4", "D2");
        }

        /// <summary>
        /// Builds a Base64 farm key in the four-field form ParseFarmKey accepts, with an ISO 8601
        /// UTC timestamp; only the farm id varies between calls.
        /// </summary>
        private static string FarmKey(string farmId)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(farmId + ";2.1;2026-12-01T10:00:00Z;nodes=3"));
        }

        [Fact]
        public void ActivateLicense_FreeLicense_ThenSameFarmAgain()
        {
            var resp = m_Activator.ActivateLicense("K1", FarmKey("farm-1"), L1, "installed");

            Assert.True(resp.IsOk);
            Assert.True(resp.IsActivated);
            var license = Controller.License_Get(Admin, L1).License;
            Assert.Equal("farm-1", license.FarmId);
            Assert.Equal("installed", license.ActivationComment);
            Assert.NotNull(license.ActivationDate);

            // A second activation on the farm that already holds L1 still answers IsActivated, so
            // it is not treated as a conflict.
            Assert.True(m_Activator.ActivateLicense("K1", FarmKey("farm-1"), L1, "again").IsActivated);
        }

        [Fact]
        public void ActivateLicense_Errors_AnswerNotActivatedWithCode()
        {
            // Binds L1 to farm-1 first, so the first case below meets a license already held by
            // another farm.
            m_Activator.ActivateLicense("K1", FarmKey("farm-1"), L1, null);

            // L4 belongs to D2 of product P2, so asking for it with K1 gives UnknownLicense. "not
            // a farm key" fails Base64 decoding, and "farm-1;1.0" decodes to only two fields; both
            // give InvalidFarmKey.
            var cases = new[]
            {
                Tuple.Create(m_Activator.ActivateLicense("K1", FarmKey("farm-2"), L1, null), LicenseActivationError.ActivatedOnAnotherFarm),
                Tuple.Create(m_Activator.ActivateLicense("KX", FarmKey("farm-1"), L1, null), LicenseActivationError.UnknownProduct),
                Tuple.Create(m_Activator.ActivateLicense("K1", FarmKey("farm-1"), new LicenseId("L4"), null), LicenseActivationError.UnknownLicense),
                Tuple.Create(m_Activator.ActivateLicense("K1", "not a farm key", new LicenseId("L2"), null), LicenseActivationError.InvalidFarmKey),
                Tuple.Create(m_Activator.ActivateLicense("K1", Convert.ToBase64String(Encoding.UTF8.GetBytes("farm-1;1.0")), new LicenseId("L2"), null), LicenseActivationError.InvalidFarmKey)
            };

            foreach (var c in cases)
            {
                Assert.False(c.Item1.IsOk);
                Assert.False(c.Item1.IsActivated);
                Assert.Equal(c.Item2, c.Item1.ActivationErrorEnum);
                // The numeric code must equal the enum's integer value, so clients without the
                // enum can still read the error.
                Assert.Equal((int)c.Item2, c.Item1.ActivationErrorCode);
            }
            // None of the failed calls changed anything: L1 stays on farm-1 and L2 stays unbound.
            Assert.Equal("farm-1", Controller.License_Get(Admin, L1).License.FarmId);
            Assert.Null(Controller.License_Get(Admin, new LicenseId("L2")).License.FarmId);
        }

        [Fact]
        public void GetAvailableLicenses_FreeOrOnThatFarm()
        {
            m_Activator.ActivateLicense("K1", FarmKey("farm-1"), L1, null);
            m_Activator.ActivateLicense("K1", FarmKey("farm-2"), new LicenseId("L2"), null);

            var resp = m_Activator.GetAvailableLicenses("K1", FarmKey("farm-1"));

            Assert.True(resp.IsOk);
            // L2 is held by farm-2 and L4 belongs to P2, so both are left out; L1, already on
            // farm-1, and the free L3 are listed in identifier order.
            Assert.Equal(new[] { "L1", "L3" }, resp.Licenses.Select(l => l.Identifier.Identifier));
        }

        [Fact]
        public void GetLicenseKey_SignedForActivatedLicense_RefusedOtherwise()
        {
            m_Activator.ActivateLicense("K1", FarmKey("farm-1"), L1, null);

            var resp = m_Activator.GetLicenseKey("K1", L1);

            Assert.True(resp.IsOk);
            Assert.Equal("farm-1", resp.LicenseKey.FarmId);
            string[] parts = resp.LicenseKey.Key.Split('.');
            byte[] data = Convert.FromBase64String(parts[0]);
            // The signed text begins with license, product and farm ids, then Name=Value
            // parameters, as CreateLicenseKey joins them; Edition=Standard is the value
            // AddLicenseDef gives by default.
            Assert.StartsWith("L1;P1;farm-1;Edition=Standard;", Encoding.UTF8.GetString(data));
            using (var rsa = new RSACryptoServiceProvider())
            {
                // The public key in the settings must pair with LicenseKeyPrivateKey, which
                // CreateLicenseKey signs with.
                rsa.FromXmlString(ConfigurationManager.AppSettings["LicenseKeyPublicKey"]);
                Assert.True(rsa.VerifyData(data, Convert.FromBase64String(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                // Flipping one bit of the first data byte must make the same signature fail.
                data[0] ^= 1;
                Assert.False(rsa.VerifyData(data, Convert.FromBase64String(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }

            // L2 was never activated, so no key is signed for it.
            AssertError<LicenseActivationEx>(m_Activator.GetLicenseKey("K1", new LicenseId("L2")));
        }
    }
}
