/*
 * Tests the Controller's license definition operations, run as Admin against products P1 and P2
 * added before each test. The operations covered are getting a template, adding, updating,
 * validating, listing, getting by ids, deleting and the Dev add. Some checks open a session
 * directly to count the stored versions (SubLicenseDefs), because the Controller returns only the
 * current one. Description texts are written as "language:text" strings through Texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Common.Ex;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Xunit;

namespace Sysabex.Licensing.Server.Tests
{
    public class LicenseDefTests : TestBase
    {
        public LicenseDefTests()
        {
            AddProduct("P1", "K1");
            AddProduct("P2", "K2");
        }

        [Fact]
        public void GetTemplate_OneEmptyParameterPerType()
        {
            // The template has one parameter for each type in MetaData.LicenseParameterTypes, each
            // with a null value.
            var def = Controller.LicenseDef_GetTemplate(Admin, new ProductIdInfo { Identifier = "P1" }).LicenseDef;

            Assert.Equal("P1", def.Product.Identifier);
            // The names come back sorted, not in the seeding order Edition, MaxUsers,
            // ExpirationDate.
            Assert.Equal(new[] { "Edition", "ExpirationDate", "MaxUsers" }, def.Parameters.Select(p => p.Name));
            Assert.All(def.Parameters, p => Assert.Null(p.Value));
        }

        [Fact]
        public void AddAndUpdate_EachUpdateAppendsCurrentVersion()
        {
            // AddLicenseDef gives Edition the value Standard when no edition is passed.
            var def = AddLicenseDef("D1", "P1");
            Assert.Equal("Standard", def.Parameters.Single(p => p.Name == "Edition").Value);

            def.Parameters.Single(p => p.Name == "Edition").Value = "Enterprise";
            def.Description = Texts("cs:Podnikova");
            // With false, languages missing from the update are kept, so the text stored at add
            // time stays next to the new cs one and the count is 2.
            var resp = Controller.LicenseDef_Update(Admin, def, false);

            Assert.True(resp.IsOk);
            Assert.Equal("Enterprise", resp.LicenseDef.Parameters.Single(p => p.Name == "Edition").Value);
            Assert.Equal(2, resp.LicenseDef.Description.Texts.Count);
            // A cs language filter returns only the Czech text.
            Assert.Equal("Podnikova", Controller.LicenseDef_Get(Admin, def.Identifier, new LangFilterInfo(new[] { "cs" })).LicenseDef.Description.Texts.Single().Text);
            // The add and one update leave two stored versions, so an update appends a version and
            // does not overwrite one.
            using (BiSessionFactory.OpenSession(Admin.UserName, Admin.PasswordRaw))
                Assert.Equal(2, SessionFactory.CurrentSession.GetDataSource<Entities.LicenseDef>().Single().SubLicenseDefs.Count);
        }

        [Fact]
        public void Validation_MissingIdentifierUnknownProductOrDefinition_AnswersWhy()
        {
            // A template has no identifier, so adding it must fail validation.
            var missingId = Controller.LicenseDef_GetTemplate(Admin, new ProductIdInfo { Identifier = "P1" }).LicenseDef;
            var unknownProduct = new LicenseDefInfo { Identifier = new LicenseDefId("D1"), Product = new ProductIdInfo { Identifier = "PX" } };
            var unknownDef = new LicenseDefInfo { Identifier = new LicenseDefId("DX"), Product = new ProductIdInfo { Identifier = "P1" } };

            // Updating the unknown DX fails validation even with true, and each failure carries a
            // non-empty validation result.
            foreach (var resp in new[] { Controller.LicenseDef_Add(Admin, missingId), Controller.LicenseDef_Add(Admin, unknownProduct), Controller.LicenseDef_Update(Admin, unknownDef, true) })
            {
                AssertError<ValidateRequestEx>(resp);
                Assert.True(resp.ValidationResult.AnyResult());
            }
            // The error message names the unknown product, so the caller can see which reference
            // failed.
            Assert.Contains("PX", Controller.LicenseDef_Add(Admin, unknownProduct).ErrorEx.Message);
            // No failed call stored a definition.
            Assert.Empty(Controller.LicenseDef_GetList(Admin, null, null).LicenseDefs);
        }

        [Fact]
        public void GetListGetByIdsDelete()
        {
            AddLicenseDef("D1", "P1");
            AddLicenseDef("D2", "P2");
            AddLicenseDef("D3", "P1");

            var ofP1 = Controller.LicenseDef_GetList(Admin, new LicenseDefRowFilter { Product = new ProductIdInfo { Identifier = "P1" } }, null);
            // The P1 filter returns D1 and D3 in identifier order, leaving out D2 of P2.
            Assert.Equal(new[] { "D1", "D3" }, ofP1.LicenseDefs.Select(d => d.Identifier.Identifier));
            // GetByIds skips the unknown DX instead of failing.
            var byIds = Controller.LicenseDef_GetByIds(Admin, new List<LicenseDefId> { new LicenseDefId("D2"), new LicenseDefId("DX") }, null);
            Assert.Equal("P2", byIds.LicenseDefs.Single().Product.Identifier);

            Assert.True(Controller.LicenseDef_Delete(Admin, new LicenseDefId("D1")).IsOk);
            Assert.Equal(2, Controller.LicenseDef_GetList(Admin, null, null).LicenseDefs.Count);
            // Getting a deleted definition answers a null LicenseDef.
            Assert.Null(Controller.LicenseDef_Get(Admin, new LicenseDefId("D1"), null).LicenseDef);
        }

        [Fact]
        public void DevLicenseDefAdd_KeepsCreatedDate()
        {
            var def = Controller.LicenseDef_GetTemplate(Admin, new ProductIdInfo { Identifier = "P1" }).LicenseDef;
            def.Identifier = new LicenseDefId("D1");
            // The caller sets CreatedDate here; the Dev add must keep it on the definition and on
            // its only stored version.
            def.CreatedDate = new DateTime(2020, 5, 1);

            Assert.True(Controller.Dev_LicenseDef_Add(Admin, def).IsOk);

            Assert.Equal(def.CreatedDate, Controller.LicenseDef_Get(Admin, def.Identifier, null).LicenseDef.CreatedDate);
            using (BiSessionFactory.OpenSession(Admin.UserName, Admin.PasswordRaw))
                Assert.Equal(def.CreatedDate, SessionFactory.CurrentSession.GetDataSource<Entities.LicenseDef>().Single().SubLicenseDefs.Single().CreatedDate);
        }
    }
}
