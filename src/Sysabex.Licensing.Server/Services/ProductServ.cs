/*
 * Manages products, solution templates, and the ProductSolutionTemp rows that link them
 * many-to-many, on the shared session. Writes change entities and then call Session.SubmitChanges.
 * LoadProduct and LoadSolutionTemp use Single, so lookups by identifier throw for an unknown one,
 * while the association-based queries simply return empty lists. List results are ordered by
 * identifier in the query and converted to contracts in memory, with descriptions filtered by the
 * language filter through ToDescriptionInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Base;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services
{
    public class ProductServ : ServiceBase
    {
        public void AddProduct(ProductInfo prodInfo)
        {
            // A null Identifier throws here; ProductInfo.ValidateRequest rejects that case when it
            // is called first.
            var product = new Product { Identifier = prodInfo.Identifier.Identifier, ProductKey = prodInfo.ProductKey };
            UpdateTexts(product.Texts, prodInfo.Description, true);
            Source<Product>().Add(product);
            Session.SubmitChanges();
        }

        /// <summary>
        /// All products; nothing scopes them by user.
        /// </summary>
        public IList<ProductInfo> GetProducts(Credential currUser, LangFilterInfo langFilter)
        {
            return ToInfos(Source<Product>(), langFilter);
        }

        /// <summary>
        /// Products associated with the solution template.
        /// </summary>
        public IList<ProductInfo> GetProducts(SolutionTempIdInfo solutionTempId, LangFilterInfo langFilter)
        {
            string solTempId = solutionTempId.Identifier;
            // productIds stays an unexecuted query, so the Contains below is composed into the
            // product query. An unknown template gives an empty list instead of throwing.
            var productIds = Source<ProductSolutionTemp>().Where(l => l.SolutionTempIdentifier == solTempId).Select(l => l.ProductIdentifier);
            return ToInfos(Source<Product>().Where(p => productIds.Contains(p.Identifier)), langFilter);
        }

        public ProductInfo GetProductInfo(ProductIdInfo productId, LangFilterInfo langFilter)
        {
            // Throws for an unknown identifier.
            return ToInfo(LoadProduct(productId), langFilter);
        }

        public void UpdateProduct(ProductInfo prodInfo, bool removeNotExistngLanguages)
        {
            // The identifier serves only as the lookup key; the product key and texts are
            // replaced.
            var product = LoadProduct(prodInfo.Identifier);
            product.ProductKey = prodInfo.ProductKey;
            UpdateTexts(product.Texts, prodInfo.Description, removeNotExistngLanguages);
            Session.SubmitChanges();
        }

        public void DeleteProduct(ProductIdInfo productId)
        {
            Source<Product>().Remove(LoadProduct(productId));
            Session.SubmitChanges();
        }

        /// <summary>
        /// Replaces the product's set of solution templates.
        /// </summary>
        public void UpdateProductToSolutionTempAssociations(ProductIdInfo prodId, IList<SolutionTempIdInfo> solutionTempIds)
        {
            // Loading the product first makes an unknown product throw before any link changes.
            string productId = LoadProduct(prodId).Identifier;
            // Each requested template is loaded, so an unknown one throws before anything is
            // removed; Distinct drops repeated identifiers.
            var wanted = solutionTempIds.Select(s => LoadSolutionTemp(s).Identifier).Distinct().ToList();
            var links = Source<ProductSolutionTemp>();
            var current = links.Where(l => l.ProductIdentifier == productId).ToList();

            // For example, current links {A, B} and wanted {B, C} remove A, add C and keep B as
            // is. An empty list removes every link of the product.
            links.RemoveRange(current.Where(l => !wanted.Contains(l.SolutionTempIdentifier)));
            links.AddRange(wanted.Where(s => current.All(l => l.SolutionTempIdentifier != s))
                .Select(s => new ProductSolutionTemp { ProductIdentifier = productId, SolutionTempIdentifier = s }));
            Session.SubmitChanges();
        }

        public void AddSolutionTemplate(SolutionTempInfo solutionTempInfo)
        {
            var solTemp = new SolutionTemp { Identifier = solutionTempInfo.Identifier.Identifier };
            UpdateTexts(solTemp.Texts, solutionTempInfo.Description, true);
            Source<SolutionTemp>().Add(solTemp);
            Session.SubmitChanges();
        }

        public IList<SolutionTempInfo> GetSolutionTemplatesInfos(LangFilterInfo langFilter)
        {
            return ToInfos(Source<SolutionTemp>(), langFilter);
        }

        /// <summary>
        /// Solution templates associated with the product.
        /// </summary>
        public IList<SolutionTempInfo> GetSolutionTemplatesInfos(ProductIdInfo productId, LangFilterInfo langFilter)
        {
            string prodId = productId.Identifier;
            // As with the product lookup by template, an unknown product gives an empty list.
            var solTempIds = Source<ProductSolutionTemp>().Where(l => l.ProductIdentifier == prodId).Select(l => l.SolutionTempIdentifier);
            return ToInfos(Source<SolutionTemp>().Where(s => solTempIds.Contains(s.Identifier)), langFilter);
        }

        public SolutionTempInfo GetSolutionTempInfo(SolutionTempIdInfo solTempId)
        {
            // No language filter is passed here, unlike the other readers.
            return ToInfo(LoadSolutionTemp(solTempId), null);
        }

        public void UpdateSolutionTemplate(SolutionTempInfo solutionTempInfo, bool removeNotExistngLanguages)
        {
            // Only the texts change; the identifier is the lookup key.
            UpdateTexts(LoadSolutionTemp(solutionTempInfo.Identifier).Texts, solutionTempInfo.Description, removeNotExistngLanguages);
            Session.SubmitChanges();
        }

        public void DeleteSolutionTemp(SolutionTempIdInfo solTempId)
        {
            // Throws for an unknown identifier, before anything is removed.
            Source<SolutionTemp>().Remove(LoadSolutionTemp(solTempId));
            Session.SubmitChanges();
        }

        private Product LoadProduct(ProductIdInfo productId)
        {
            string identifier = productId.Identifier;
            return Source<Product>().Single(p => p.Identifier == identifier);
        }

        private SolutionTemp LoadSolutionTemp(SolutionTempIdInfo solTempId)
        {
            string identifier = solTempId.Identifier;
            return Source<SolutionTemp>().Single(s => s.Identifier == identifier);
        }

        private static IList<ProductInfo> ToInfos(IQueryable<Product> products, LangFilterInfo langFilter)
        {
            // Sorted in the query, then converted in memory after ToList.
            return products.OrderBy(p => p.Identifier).ToList().Select(p => ToInfo(p, langFilter)).ToList();
        }

        private static IList<SolutionTempInfo> ToInfos(IQueryable<SolutionTemp> solTemps, LangFilterInfo langFilter)
        {
            return solTemps.OrderBy(s => s.Identifier).ToList().Select(s => ToInfo(s, langFilter)).ToList();
        }

        private static ProductInfo ToInfo(Product product, LangFilterInfo langFilter)
        {
            return new ProductInfo
            {
                Identifier = new ProductIdInfo { Identifier = product.Identifier },
                ProductKey = product.ProductKey,
                Description = ToDescriptionInfo(product.Texts, langFilter)
            };
        }

        private static SolutionTempInfo ToInfo(SolutionTemp solTemp, LangFilterInfo langFilter)
        {
            return new SolutionTempInfo
            {
                Identifier = new SolutionTempIdInfo { Identifier = solTemp.Identifier },
                Description = ToDescriptionInfo(solTemp.Texts, langFilter)
            };
        }
    }
}
