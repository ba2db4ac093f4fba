/*
 * Manages solution templates through ProductServ: adding, listing all or those assigned to a
 * product, reading one, updating and deleting. Each working method configures the licensing server
 * and opens a session with the caller's user name and raw password. It calls the service inside
 * that session, marks the response Ok on success, and logs any exception and stores it on the
 * response. Two older entry points forward to their language-aware counterparts with a null
 * language filter and do nothing else. Add and Update run the template's ValidateRequest before
 * any session is opened.
 */
using Sysabex.Licensing.Server.Services.Dto.Common;
using System;

using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Sysabex.Licensing.Server.Core;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    public partial class Controller : IController
    {
        /// <summary>
        /// Create Solution Template descriptor
        /// </summary>
        public VoidResp SolutionTemp_Add(MethodCred cred, SolutionTempInfo solutionTempInfo)
        {
            // Errors caught below are recorded on this response, which is returned whether or not
            // the add succeeded.
            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                // valid input
                solutionTempInfo.ValidateRequest();

                // Any exception raised by ValidateRequest above keeps this session from being
                // opened.
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    srv.AddSolutionTemplate(solutionTempInfo);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.SolutionTemp_Add(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public SolutionTempListResp SolutionTemp_GetAllOld(MethodCred cred)
        {
            // Forwards with a null language filter and returns that method's response, errors
            // included, as it is.
            return SolutionTemp_GetAll(cred, null);
        }

        public SolutionTempListResp SolutionTemp_GetAll(MethodCred cred, LangFilterInfo langFilter)
        {
            SolutionTempListResp ret = new SolutionTempListResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // langFilter may be null, as it is when the call comes from
                    // SolutionTemp_GetAllOld.
                    var templates = srv.GetSolutionTemplatesInfos(langFilter);

                    ret.SolutionTemplates = templates;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.SolutionTemp_GetAll(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }
        
        /// <summary>
        /// Forwards to SolutionTemp_GetAllBy with a null language filter and returns that response
        /// unchanged.
        /// </summary>
        [Obsolete]
        public SolutionTempListResp SolutionTemp_GetAllByOld(MethodCred cred, ProductIdInfo productId)
        {
            return SolutionTemp_GetAllBy(cred, productId, null);
        }

        /// <summary>
        /// Get Solution Templates assigned to Product
        /// </summary>
        public SolutionTempListResp SolutionTemp_GetAllBy(MethodCred cred, ProductIdInfo productId, LangFilterInfo langFilter)
        {
            SolutionTempListResp ret = new SolutionTempListResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // Same service method name as in SolutionTemp_GetAll; the extra product id
                    // argument selects this variant.
                    var soltemplsinfo = srv.GetSolutionTemplatesInfos(productId, langFilter);

                    ret.SolutionTemplates = soltemplsinfo;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.SolutionTemp_GetAllBy(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public SolutionTempResp SolutionTemp_Get(MethodCred cred, SolutionTempIdInfo solTempId)
        {
            SolutionTempResp ret = new SolutionTempResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // No language filter is taken here; the service receives only the id.
                    SolutionTempInfo solTempInfo = srv.GetSolutionTempInfo(solTempId);
                    ret.SolutionTemplate = solTempInfo;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.SolutionTemp_Get(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;

        }

        public SolutionTempResp SolutionTemp_Update(MethodCred cred,
            SolutionTempInfo solutionTempInfo, bool removeNotExistngLanguages)
        {
            SolutionTempResp ret = new SolutionTempResp();

            try
            {
                LicensingServer.Configure();

                // valid input
                solutionTempInfo.ValidateRequest();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    // removeNotExistngLanguages is passed straight through to the service.
                    srv.UpdateSolutionTemplate(solutionTempInfo, removeNotExistngLanguages);

                    // Reloaded by the request's identifier, without a language filter, so the
                    // response holds the stored template.
                    SolutionTempInfo solTempInfo = srv.GetSolutionTempInfo(solutionTempInfo.Identifier);
                    ret.SolutionTemplate = solTempInfo;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.SolutionTemp_Update(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public VoidResp SolutionTemp_Delete(MethodCred cred, SolutionTempIdInfo solTempId)
        {
            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    ProductServ srv = new ProductServ();
                    srv.DeleteSolutionTemp(solTempId);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("SolutionTemp_Delete(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }
    }
}
