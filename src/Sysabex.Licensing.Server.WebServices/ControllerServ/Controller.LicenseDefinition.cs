/*
 * Serves license definition operations: deleting, listing by row filter or by ids, reading one,
 * adding, updating, listing parameter types and building a template for a product. Every method
 * runs its LicenseServ call inside a session opened with the caller's user name and raw password.
 * It marks the response Ok on success, and logs any exception and stores it on the response. Add
 * and Update configure the server through RequestOperationInit, which passes the controller's
 * RunMode, and check that cred and licenseDef are present. They then run operation-specific
 * validation and throw on any finding before a session is opened. After writing, both reload the
 * definition with a null language filter.
 */
using System;
using System.Collections.Generic;

using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Common.TM.Ext;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    public partial class Controller : IController
    {
        public VoidResp LicenseDef_Delete(MethodCred cred, LicenseDefId licenseDefId)
        {
            logger.Trace("LicenseDef_Delete() start");

            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                // The service object is built before the session opens; only the delete call
                // itself runs inside the session.
                LicenseServ srv = new LicenseServ();
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    srv.DeleteLicenseDef(licenseDefId);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_Delete(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefListResp LicenseDef_GetList(MethodCred cred,
            LicenseDefRowFilter rowFilter, LangFilterInfo langFilter)
        {
            LicenseDefListResp ret = new LicenseDefListResp();

            try
            {
                LicensingServer.Configure();

                // Operation
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();

                    IList<LicenseDefShortInfo> licdefs = srv.GetLicenseDefs(rowFilter, langFilter);
                    ret.LicenseDefs = licdefs;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_GetList(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefListResp LicenseDef_GetByIds(MethodCred cred, IList<LicenseDefId> licDefIds, LangFilterInfo langFilter)
        {
            LicenseDefListResp ret = new LicenseDefListResp();

            try
            {
                LicensingServer.Configure();

                // Operation
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();

                    // Same service method name as in LicenseDef_GetList, but this call passes a
                    // list of ids instead of a row filter, so the argument types pick the variant.
                    IList<LicenseDefShortInfo> licdefs = srv.GetLicenseDefs(licDefIds, langFilter);
                    ret.LicenseDefs = licdefs;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_GetList(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefResp LicenseDef_Get(MethodCred cred, LicenseDefId licenseDefId, LangFilterInfo langFilter)
        {
            logger.Trace("LicenseDef_Get() start");

            LicenseDefResp ret = new LicenseDefResp();

            try
            {
                LicensingServer.Configure();

                LicenseServ srv = new LicenseServ();
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    // The caller's language filter is passed through here, whereas Add and Update
                    // reload with null.
                    LicenseDefInfo licDefInfo = srv.GetLicenseDef(licenseDefId, langFilter);
                    ret.LicenseDef = licDefInfo;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_Get(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefResp LicenseDef_Update(MethodCred cred, LicenseDefInfo licenseDef, bool removeNotExistngLanguages)
        {
            logger.Trace("LicenseDef_Update() start");

            LicenseDefResp ret = new LicenseDefResp();

            try
            {
                // Configures through RequestOperationInit, so the controller's RunMode reaches
                // LicensingServer.Configure.
                RequestOperationInit();

                // The return value is ignored, so the licenseDef checks still run when cred is
                // null, and every finding reaches ThrowOnAnyResult together.
                ret.ValidationResult.NotNull(cred, "cred");

                if (ret.ValidationResult.NotNull(licenseDef, "licenseDef"))
                {
                    // ValidationType.LicenseDef_Update selects the update rules; this runs only
                    // when licenseDef is non-null.
                    ValidationResult vresult = licenseDef.ValidateRequest("licenseDef",
                        ValidationType.LicenseDef_Update, null);
                    if (vresult != null)
                        ret.ValidationResult.AddSubResult(vresult);
                }

                // Throws when any check above added a result. The session below is then never
                // opened, which also keeps a null cred from reaching cred.UserName.
                ret.ValidationResult.ThrowOnAnyResult();

                // Operation
                LicenseServ srv = new LicenseServ();
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    // The identifier is read before the update and used afterwards to reload the
                    // definition.
                    var licDefId = licenseDef.Identifier;

                    srv.UpdateLicenseDef(licenseDef, removeNotExistngLanguages);
                    // The reload passes a null language filter rather than one built from the
                    // request.
                    ret.LicenseDef = srv.GetLicenseDef(licDefId, null);
                }

                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_Update(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefResp LicenseDef_Add(MethodCred cred, LicenseDefInfo licenseDef)
        {
            logger.Trace("LicenseDef_Add(...) start");

            LicenseDefResp ret = new LicenseDefResp();

            try
            {
                // Same configuration and validation sequence as LicenseDef_Update, but with the
                // LicenseDef_Add rules.
                RequestOperationInit();

                ret.ValidationResult.NotNull(cred, "cred");

                if (ret.ValidationResult.NotNull(licenseDef, "licenseDef"))
                {
                    ValidationResult vresult = licenseDef.ValidateRequest("licenseDef", 
                        ValidationType.LicenseDef_Add, null);
                    if (vresult != null)
                        ret.ValidationResult.AddSubResult(vresult);
                }

                ret.ValidationResult.ThrowOnAnyResult();

                LicenseServ srv = new LicenseServ();
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    // AddLicenseDef returns the new definition's id, which drives the reload
                    // placed on the response.
                    LicenseDefId licDefId = srv.AddLicenseDef(licenseDef);
                
                    ret.LicenseDef = srv.GetLicenseDef(licDefId, null);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_Add(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseParamTypesResp LicenseDef_GetParameterTypes(MethodCred cred)
        {
            LicenseParamTypesResp ret = new LicenseParamTypesResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    // Needs no input beyond the session; the service's list goes onto the response
                    // as returned.
                    var list = srv.GetLicenseParameterTypes();

                    ret.ParameterTypes = list;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_GetParameterTypes(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseDefResp LicenseDef_GetTemplate(MethodCred cred, ProductIdInfo productId)
        {
            LicenseDefResp ret = new LicenseDefResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    // Here GetTemplate receives a ProductIdInfo, a different argument type from
                    // the LicenseDefId that License_GetTemplate passes.
                    LicenseDefInfo licdef = srv.GetTemplate(productId);
                    ret.LicenseDef = licdef;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("LicenseDef_GetTemplate(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }
    }
}
