/*
 * Shared base for the server tests, which all work on one store, so the assembly attribute turns
 * off parallel runs. It holds the administrator credential from app settings and a Controller for
 * each test. Its helpers call the controller as the administrator and assert success, so they
 * build on each other: AddLicenseDef needs an existing product and AddLicense an existing license
 * definition.
 */
using System.Configuration;
using System.Linq;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.ControllerServ;
using Sysabex.Licensing.Server.WebServices.DevServ;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sysabex.Licensing.Server.Tests
{
    /// <summary>
    /// Each test starts on a store that DevService has emptied and filled with the metadata.
    /// </summary>
    public abstract class TestBase
    {
        protected static readonly MethodCred Admin = new MethodCred
        {
            UserName = ConfigurationManager.AppSettings["AdminUserName"],
            PasswordRaw = ConfigurationManager.AppSettings["AdminPassword"]
        };

        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own Controller.
        /// </summary>
        protected readonly Controller Controller = new Controller();

        protected TestBase()
        {
            Assert.True(new DevService().MetadataEnsureExists().IsOk);
        }

        protected static void AssertError<TEx>(ResponseBase resp)
        {
            Assert.False(resp.IsOk);
            // Type.ToString gives the namespace-qualified name, and that string must match TypeStr
            // exactly.
            Assert.Equal(typeof(TEx).ToString(), resp.ErrorEx.TypeStr);
        }

        protected static DescriptionInfo Texts(params string[] langAndText)
        {
            // For example, Texts("en:P1") yields one text with LanguageSymbol "en" and Text "P1".
            // Anything after a second colon is dropped, and an entry without a colon throws
            // IndexOutOfRangeException.
            return new DescriptionInfo
            {
                Texts = langAndText.Select(t => new DescriptionTextInfo { LanguageSymbol = t.Split(':')[0], Text = t.Split(':')[1] }).ToList()
            };
        }

        protected void AddProduct(string id, string productKey)
        {
            var prodInfo = new ProductInfo { Identifier = new ProductIdInfo { Identifier = id }, ProductKey = productKey, Description = Texts("en:" + id) };
            Assert.True(Controller.Product_Add(Admin, prodInfo).IsOk);
        }

        protected LicenseDefInfo AddLicenseDef(string id, string productId, string edition = "Standard")
        {
            // The template is built from the product, so the product must have been added first.
            var def = Controller.LicenseDef_GetTemplate(Admin, new ProductIdInfo { Identifier = productId }).LicenseDef;
            def.Identifier = new LicenseDefId(id);
            def.Description = Texts("en:" + id);
            // Single throws unless the template has exactly one Edition parameter.
            def.Parameters.Single(p => p.Name == "Edition").Value = edition;
            var resp = Controller.LicenseDef_Add(Admin, def);
            Assert.True(resp.IsOk);
            // This returns the definition from the server's answer, not the local object that was
            // sent.
            return resp.LicenseDef;
        }

        protected LicenseInfo AddLicense(string id, string licDefId)
        {
            // The template comes from the stored license definition, so AddLicenseDef must run
            // first.
            var lic = Controller.License_GetTemplate(Admin, new LicenseDefId(licDefId)).License;
            lic.Identifier = new LicenseId(id);
            var resp = Controller.License_Add(Admin, lic);
            Assert.True(resp.IsOk);
            return resp.License;
        }
    }
}
