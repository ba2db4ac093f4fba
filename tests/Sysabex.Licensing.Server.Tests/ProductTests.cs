/*
 * Tests the Controller's product and solution template operations as Admin, with each test adding
 * its own data. It covers language-filtered reads and updates that keep or drop languages missing
 * from the new text. It also covers product–template associations, which are replaced as a whole
 * set, can be listed from either side and are removed when a product is deleted. Validation tests
 * check that empty identifiers or keys are refused and nothing is stored.
 */
using System.Collections.Generic;
using System.Linq;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Common.Ex;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Xunit;

namespace Sysabex.Licensing.Server.Tests
{
    public class ProductTests : TestBase
    {
        private static readonly ProductIdInfo P1 = new ProductIdInfo { Identifier = "P1" };

        private static readonly SolutionTempIdInfo S1 = new SolutionTempIdInfo { Identifier = "S1" };

        private static readonly SolutionTempIdInfo S2 = new SolutionTempIdInfo { Identifier = "S2" };

        /// <summary>
        /// Gives each template an English description equal to its identifier, taken through
        /// SolutionTempIdInfo.ToString.
        /// </summary>
        private void AddSolutionTemp(SolutionTempIdInfo id)
        {
            Assert.True(Controller.SolutionTemp_Add(Admin, new SolutionTempInfo { Identifier = id, Description = Texts("en:" + id) }).IsOk);
        }

        [Fact]
        public void ProductAdd_GetAndList_FilteredByLanguage()
        {
            // Texts takes "language:text" strings, here English and Czech.
            var prodInfo = new ProductInfo { Identifier = P1, ProductKey = "KEY-1", Description = Texts("en:Portal", "cs:Portál") };
            Assert.True(Controller.Product_Add(Admin, prodInfo).IsOk);
            AddProduct("P2", "KEY-2");

            // A cs filter returns only the Czech text.
            var product = Controller.Product_Get(Admin, P1, new[] { "cs" }).Product;
            Assert.Equal("KEY-1", product.ProductKey);
            Assert.Equal("Portál", product.Description.Texts.Single().Text);

            // A null filter returns every text, and products come in identifier order.
            var all = Controller.Product_GetAll(Admin, null).Products;
            Assert.Equal(new[] { "P1", "P2" }, all.Select(p => p.Identifier.Identifier));
            Assert.Equal(2, all[0].Description.Texts.Count);
        }

        [Fact]
        public void ProductUpdate_ReplacesTexts_RemovesMissingLanguagesOnlyWhenAsked()
        {
            Assert.True(Controller.Product_Add(Admin, new ProductInfo { Identifier = P1, ProductKey = "K", Description = Texts("en:A", "cs:B") }).IsOk);

            // With false, the response shows only the sent English text and the new key.
            var kept = Controller.Product_Update(Admin, new ProductInfo { Identifier = P1, ProductKey = "K2", Description = Texts("en:A2") }, false);
            Assert.Equal("A2", kept.Product.Description.Texts.Single().Text);
            Assert.Equal("K2", kept.Product.ProductKey);
            // The stored product still holds the Czech text, so it has both languages.
            Assert.Equal(2, Controller.Product_Get(Admin, P1, null).Product.Description.Texts.Count);

            // With true, languages not sent are removed, so only de remains.
            Controller.Product_Update(Admin, new ProductInfo { Identifier = P1, ProductKey = "K2", Description = Texts("de:C") }, true);
            Assert.Equal("de", Controller.Product_Get(Admin, P1, null).Product.Description.Texts.Single().LanguageSymbol);
        }

        [Fact]
        public void SolutionTemp_AddGetUpdateListDelete()
        {
            AddSolutionTemp(S1);
            AddSolutionTemp(S2);

            var updated = Controller.SolutionTemp_Update(Admin, new SolutionTempInfo { Identifier = S1, Description = Texts("cs:Šablona") }, false);
            // False keeps S1's English text beside the new Czech one.
            Assert.Equal(2, updated.SolutionTemplate.Description.Texts.Count);
            Assert.Equal("Šablona", Controller.SolutionTemp_GetAll(Admin, new LangFilterInfo(new[] { "cs" })).SolutionTemplates[0].Description.Texts.Single().Text);
            // The Old variant also lists both templates.
            Assert.Equal(2, Controller.SolutionTemp_GetAllOld(Admin).SolutionTemplates.Count);

            Assert.True(Controller.SolutionTemp_Delete(Admin, S2).IsOk);
            Assert.Equal("S1", Controller.SolutionTemp_Get(Admin, S1).SolutionTemplate.Identifier.Identifier);
            // Unlike a deleted license, a deleted template answers not OK.
            Assert.False(Controller.SolutionTemp_Get(Admin, S2).IsOk);
        }

        [Fact]
        public void Associations_ReplaceSet_ListBothWays_GoWithDeletion()
        {
            AddProduct("P1", "K1");
            AddProduct("P2", "K2");
            AddSolutionTemp(S1);
            AddSolutionTemp(S2);

            // Each call replaces the product's whole set of templates; P2 gets only S1.
            Assert.True(Controller.Product_UpdateSolutionTempAssociations(Admin, P1, new List<SolutionTempIdInfo> { S1, S2 }).IsOk);
            Controller.Product_UpdateSolutionTempAssociations(Admin, new ProductIdInfo { Identifier = "P2" }, new List<SolutionTempIdInfo> { S1 });
            Assert.Equal(new[] { "S1", "S2" }, Controller.SolutionTemp_GetAllBy(Admin, P1, null).SolutionTemplates.Select(s => s.Identifier.Identifier));

            // After the set is replaced with S2 alone, P1 no longer lists S1, and S1 lists only
            // P2.
            Controller.Product_UpdateSolutionTempAssociations(Admin, P1, new List<SolutionTempIdInfo> { S2 });
            Assert.Equal("S2", Controller.SolutionTemp_GetAllByOld(Admin, P1).SolutionTemplates.Single().Identifier.Identifier);
            Assert.Equal("P2", Controller.Product_GetAllBy(Admin, S1, null).Products.Single().Identifier.Identifier);

            // Deleting P1 also removes its links, so S2 has no products left.
            Assert.True(Controller.Product_Delete(Admin, P1).IsOk);
            Assert.Empty(Controller.Product_GetAllBy(Admin, S2, null).Products);
            Assert.Equal("P2", Controller.Product_GetAll(Admin, null).Products.Single().Identifier.Identifier);
        }

        [Fact]
        public void Validation_EmptyIdentifierOrKey_AnswersValidateRequestEx()
        {
            // An empty identifier, an empty key and a template without an identifier all fail
            // validation.
            AssertError<ValidateRequestEx>(Controller.Product_Add(Admin, new ProductInfo { Identifier = new ProductIdInfo(), ProductKey = "K" }));
            AssertError<ValidateRequestEx>(Controller.Product_Add(Admin, new ProductInfo { Identifier = P1, ProductKey = "" }));
            AssertError<ValidateRequestEx>(Controller.SolutionTemp_Add(Admin, new SolutionTempInfo()));
            // No failed call stored a product.
            Assert.Empty(Controller.Product_GetAll(Admin, null).Products);
        }
    }
}
