/*
 * Handles products: adding, listing all or those tied to a solution template, reading one,
 * updating, deleting and replacing a product's solution template associations. Each method opens a
 * session with the caller's user name and raw password and calls a ProductServ method inside it.
 * It marks the response Ok on success, and logs any exception and stores it on the response.
 * Language symbol arrays from the caller are wrapped in LangFilterInfo before they reach the
 * service. Add and Update first call the product's own ValidateRequest, so any exception it raises
 * is reported through the same catch.
 */
using System;
using System.Collections.Generic;

using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Sysabex.Licensing.Server.Core;
using System.Linq;
using System.Linq.Expressions;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    public partial class Controller : IController
    {
        public ResponseBase Product_Add(MethodCred cred, ProductInfo prodInfo)
        {
            // Add returns a plain ResponseBase, so the new product is not sent back to the caller.
            ResponseBase ret = new ResponseBase();

            try
            {
                LicensingServer.Configure();

                // valid input
                prodInfo.ValidateRequest();
                
                // The return value of ValidateRequest is not used; only an exception from it stops
                // the add before this session opens.
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    srv.AddProduct(prodInfo);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Controller.Product_Add(...)", ex);

                ret.AddErrorException(ex);
            }


            return ret;
        }

        public ProductListResp Product_GetAll(MethodCred cred, string[] languagesSymbolsFilter)
        {
            ProductListResp ret = new ProductListResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // The current user is read from the session opened just above and is handed to
                    // the service with the language filter.
                    Entities.Credential currUser = BiSessionFactory.CurrentUser;

                    // The caller's symbol array is wrapped as given, including when it is null or
                    // empty.
                    LangFilterInfo langFilter = new LangFilterInfo(languagesSymbolsFilter);

                    var prods = srv.GetProducts(currUser, langFilter);

                    ret.Products = prods;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Product_GetAll(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public ProductListResp Product_GetAllBy(MethodCred cred, SolutionTempIdInfo solutionTempId, string[] languagesSymbolsFilter)
        {
            ProductListResp ret = new ProductListResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    var prods = srv.GetProducts(solutionTempId, new LangFilterInfo(languagesSymbolsFilter));

                    ret.Products = prods;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Product_GetAllBy(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public ProductResp Product_Get(MethodCred cred, ProductIdInfo productIdentifier, string[] languagesSymbolsFilter)
        {
            ProductResp ret = new ProductResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    ProductInfo prodInfo = srv.GetProductInfo(productIdentifier, new LangFilterInfo(languagesSymbolsFilter));

                    ret.Product = prodInfo;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Product_Get(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public ProductResp Product_Update(MethodCred cred, 
            ProductInfo prodInfo, bool removeNotExistngLanguages)
        {
            logger.Trace("Controller.Product_Update(...)");

            ProductResp ret = new ProductResp();

            try
            {
                LicensingServer.Configure();

                // valid input
                prodInfo.ValidateRequest();

                // The service is built before the session opens; both the update and the reload
                // below run inside it.
                ProductServ srv = new ProductServ();
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    srv.UpdateProduct(prodInfo, removeNotExistngLanguages);

                    // The reload asks for exactly the languages the caller sent. For description
                    // texts in "en" and "de", the filter becomes {en, de}, so the response carries
                    // those translations.
                    IEnumerable<string> defaultLanguageSymbolFilter = prodInfo.Description.Texts.Select(t => t.LanguageSymbol);
                    LangFilterInfo langFilter = new LangFilterInfo(defaultLanguageSymbolFilter);

                    // Reloaded by the request's identifier after the update, so the response holds
                    // the stored product.
                    ret.Product = srv.GetProductInfo(prodInfo.Identifier, langFilter);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Product_Update(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public VoidResp Product_Delete(MethodCred cred, ProductIdInfo productId)
        {
            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    srv.DeleteProduct(productId);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("Product_Delete(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public VoidResp Product_UpdateSolutionTempAssociations(MethodCred cred, ProductIdInfo prodId, IList<SolutionTempIdInfo> solutionTempIds)
        {
            VoidResp ret = new VoidResp();

            try
            {
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // The product id and the whole list of template ids are passed to the service
                    // in one call.
                    srv.UpdateProductToSolutionTempAssociations(prodId, solutionTempIds);
                }

                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("ControlerWS.Product_UpdateSolutionTempAssociations(..)", ex);

                ret.AddErrorException(ex);
            }


            return ret;
        }
    }
}
