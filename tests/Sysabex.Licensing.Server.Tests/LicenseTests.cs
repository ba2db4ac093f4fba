/*
 * Tests the Controller's license operations as Admin. Each test starts with D1 of P1 with Edition
 * Enterprise and D2 of P2 with the default edition. It covers getting a template from a
 * definition, adding, validating, filtering, paging, getting by ids, updating, deleting and adds
 * that keep CreatedDate. Some checks open a session directly to count stored SubLicenses. It also
 * covers activating through FarmKey_Add, which binds a license to one farm and refuses any other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Common.Ex;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.DevServ;
using Xunit;

namespace Sysabex.Licensing.Server.Tests
{
    public class LicenseTests : TestBase
    {
        private static readonly LicenseId L1 = new LicenseId("L1");

        /// <summary>
        /// D1 overrides the default Edition with Enterprise, so tests can tell definition values
        /// from defaults.
        /// </summary>
        public LicenseTests()
        {
            AddProduct("P1", "K1");
            AddProduct("P2", "K2");
            AddLicenseDef("D1", "P1", "Enterprise");
            AddLicenseDef("D2", "P2");
        }

        [Fact]
        public void GetTemplateAddGet_CarryDefinitionParameters()
        {
            // A template built from a definition copies that definition's parameter values.
            var template = Controller.License_GetTemplate(Admin, new LicenseDefId("D1")).License;
            Assert.Equal("Enterprise", template.Parameters.Single(p => p.Name == "Edition").Value);

            template.Identifier = L1;
            template.Comment = "first";
            Assert.True(Controller.License_Add(Admin, template).IsOk);

            var license = Controller.License_Get(Admin, L1).License;
            Assert.Equal("D1", license.LicenseDef.Identifier);
            Assert.Equal("first", license.Comment);
            Assert.Equal("Enterprise", license.Parameters.Single(p => p.Name == "Edition").Value);
            // A newly added license is not bound to any farm.
            Assert.Null(license.FarmId);
        }

        [Fact]
        public void Add_MissingIdentifierOrDefinition_AnswersValidateRequestEx()
        {
            // One license lacks an identifier and the other lacks a definition; both fail
            // validation.
            AssertError<ValidateRequestEx>(Controller.License_Add(Admin, new LicenseInfo { LicenseDef = new LicenseDefId("D1") }));
            AssertError<ValidateRequestEx>(Controller.License_Add(Admin, new LicenseInfo { Identifier = L1 }));
            // TotalCount of 0 confirms neither failed add stored a license.
            Assert.Equal(0, Controller.License_GetList(Admin).TotalCount);
        }

        [Fact]
        public void GetList_FiltersAndPages_GetByIdsSkipsUnknown()
        {
            foreach (var id in new[] { "L1", "L2", "L3" })
                AddLicense(id, "D1");
            AddLicense("L4", "D2");

            // PageIndex 1 is the second page. Of the three P1 licenses, L1 to L3, it holds only
            // L3, while TotalCount still counts all three matches.
            var page = Controller.License_GetList(Admin, new LicensesFilter { Product = new ProductIdInfo { Identifier = "P1" }, Pager = new Pager(1, 2) });
            Assert.Equal(3, page.TotalCount);
            Assert.Equal(1, page.Pager.PageIndex);
            Assert.Equal("L3", page.Licenses.Single().Identifier.Identifier);
            Assert.Equal("P1", page.Licenses.Single().Product.Identifier);
            // Filtering by definition D2 returns only L4.
            Assert.Equal("L4", Controller.License_GetList(Admin, new LicensesFilter { LicenseDef = new LicenseDefId("D2") }).Licenses.Single().Identifier.Identifier);
            // Without a filter all four licenses are listed.
            Assert.Equal(4, Controller.License_GetList(Admin).Licenses.Count);

            // GetByIds skips the unknown LX instead of failing.
            var byIds = Controller.License_GetByIds(Admin, new List<LicenseId> { new LicenseId("L2"), new LicenseId("LX") });
            Assert.Equal("L2", byIds.Licenses.Single().Identifier.Identifier);
        }

        [Fact]
        public void UpdateAppendsVersion_UpdateComment_Delete()
        {
            var license = AddLicense("L1", "D1");
            license.Parameters.Single(p => p.Name == "MaxUsers").Value = "50";

            // Update returns the license with the new MaxUsers value.
            Assert.Equal("50", Controller.License_Update(Admin, license).License.Parameters.Single(p => p.Name == "MaxUsers").Value);
            Assert.Equal("note", Controller.License_UpdateComment(Admin, L1, "note").License.Comment);
            // Add plus Update give two versions; UpdateComment, called after them, does not add a
            // third.
            using (BiSessionFactory.OpenSession(Admin.UserName, Admin.PasswordRaw))
                Assert.Equal(2, SessionFactory.CurrentSession.GetDataSource<Entities.License>().Single().SubLicenses.Count);

            Assert.True(Controller.License_Delete(Admin, L1).IsOk);
            // Getting a deleted license still answers OK, but with a null License.
            Assert.True(Controller.License_Get(Admin, L1).IsOk);
            Assert.Null(Controller.License_Get(Admin, L1).License);
        }

        [Fact]
        public void DevLicenseAdd_KeepsCreatedDate_OfControllerAndDevService()
        {
            // Both the Controller's Dev add and DevService.License_Add must keep the caller's
            // CreatedDate.
            var created = new DateTime(2019, 3, 4);
            var viaController = Controller.License_GetTemplate(Admin, new LicenseDefId("D1")).License;
            viaController.Identifier = L1;
            viaController.CreatedDate = created;
            var viaDevService = Controller.License_GetTemplate(Admin, new LicenseDefId("D1")).License;
            viaDevService.Identifier = new LicenseId("L2");
            viaDevService.CreatedDate = created;

            Assert.True(Controller.Dev_License_Add(Admin, viaController).IsOk);
            Assert.True(new DevService().License_Add(Admin, viaDevService).IsOk);

            Assert.Equal(created, Controller.License_Get(Admin, L1).License.CreatedDate);
            Assert.Equal(created, Controller.License_Get(Admin, viaDevService.Identifier).License.CreatedDate);
            // The only stored version of L1 also keeps the given CreatedDate.
            using (BiSessionFactory.OpenSession(Admin.UserName, Admin.PasswordRaw))
                Assert.Equal(created, SessionFactory.CurrentSession.GetDataSource<Entities.License>().Single(l => l.Identifier == "L1").SubLicenses.Single().CreatedDate);
        }

        [Fact]
        public void FarmKeyAdd_ActivatesLicense_OtherFarmRefused()
        {
            AddLicense("L1", "D1");
            // The trailing semicolon leaves an empty Parameters field, which ParseFarmKey still
            // accepts as the fourth part.
            var farmKey = new FarmKeyWsDto { FarmId = "farm-1", FarmKeyRaw = Convert.ToBase64String(Encoding.UTF8.GetBytes("farm-1;1.0;2026-12-01T10:00:00Z;")), Version = "1.0" };

            Assert.True(Controller.FarmKey_Add(Admin, L1, farmKey).IsOk);
            Assert.Equal("farm-1", Controller.License_Get(Admin, L1).License.FarmId);

            // Only the DTO's FarmId changes, while FarmKeyRaw still names farm-1. The call is
            // refused and the license stays on farm-1.
            farmKey.FarmId = "farm-2";
            AssertError<LicenseActivationEx>(Controller.FarmKey_Add(Admin, L1, farmKey));
            Assert.Equal("farm-1", Controller.License_Get(Admin, L1).License.FarmId);
        }
    }
}
