/*
 * Exposes the license operations of the controller: fetching a template, listing, reading one or
 * many by id, adding, updating, changing the comment, deleting and activating a license with a
 * farm key. Each method configures the licensing server and opens a session with the caller's user
 * name and raw password. It calls LicenseServ or the domain model inside that session and marks
 * the response Ok only if nothing threw. Any exception, including ValidateRequestEx from the input
 * checks, is logged and stored on the response through AddErrorException, so callers read failures
 * from the returned object. Add, update and comment changes reload the license afterwards, so the
 * response reflects the stored record.
 */
using System;
using System.Collections.Generic;

using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Sysabex.Common.TM.Ext;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Common.Ex;
using System.Security.AccessControl;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.DomainServices;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    public partial class Controller : IController
    {
        public LicenseResp License_GetTemplate(MethodCred cred, LicenseDefId licDefId)
        {
            logger.Trace(StringExt.StrFormat("ControllerServ.License_GetTemplate(..) Cred='{0}', LicDef='{1}'", cred, licDefId));

            // The response is created before the try block so the catch can attach errors to it,
            // and the same object is returned on success and on failure.
            LicenseResp ret = new LicenseResp();

            try
            {
                LicensingServer.Configure();

                // Valid. input.
                if (ret.ValidationResult.NotNull(licDefId, "licDefId"))
                {
                    // Reached only when NotNull returned true, so a null id is never dereferenced
                    // here. A non-null result holds the id's problems and is nested as a
                    // sub-result.
                    ValidationResult vresult = licDefId.ValidateRequest("licDefId", default(ValidationType), null);
                    if (vresult != null)
                        ret.ValidationResult.AddSubResult(vresult);
                }

                // Invalid input
                if (ret.ValidationResult.AnyResult())
                {
                    // Throwing here skips the session and the service call. The catch below turns
                    // the exception into an error on the response, so ret.Ok() is not reached for
                    // invalid input.
                    throw new ValidateRequestEx("Invalid Request: " + ret.ValidationResult);
                }

                // Operation.
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    ret.License = srv.GetTemplate(licDefId);
                }

                // Reached only if every step above completed; any exception jumps straight to the
                // catch and this call is skipped.
                ret.Ok();

            }
            catch (Exception ex)
            {
                // licDefId can be null on this path, for example when the NotNull check failed, so
                // it is logged as an empty string rather than calling ToString on null.
                string strLicDefId = licDefId != null ? licDefId.ToString() : string.Empty;
                logger.ErrorException(StringExt.StrFormat("License_GetTemplate(..) licId='{0}'", strLicDefId), ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseListResp License_GetList(MethodCred cred, LicensesFilter filter = null)
        {
            // Only the user name goes into the trace message, not the password.
            logger.Trace(StringExt.StrFormat("ControllerServ.License_GetList(..) Credential='{0}'", cred.UserName));

            LicenseListResp ret = new LicenseListResp();

            try
            {
                LicensingServer.Configure();

                // Operation
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    // filter defaults to null and is passed to the service unchanged.
                    var result = srv.GetLicenses(filter);

                    ret.Licenses = result.Result;

                    // TotalCount is copied from result.Total and does not depend on how many
                    // licenses Result holds.
                    ret.TotalCount = result.Total;
                    // Pager is set only when the service returned paging information; otherwise it
                    // is left unset.
                    if (result.PageInfo != null)
                        ret.Pager = new Pager(result.PageInfo.PageIndex, result.PageInfo.PageSize);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerServ.License_GetList(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseFullListResp License_GetByIds(MethodCred cred,
            IList<LicenseId> licenseIds, LicensesFilter filter = null)
        {
            LicenseFullListResp ret = new LicenseFullListResp();

            try
            {
                LicensingServer.Configure();

                // Operation
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                using (var tx = SessionFactory.TxScope())
                {
                    LicenseServ srv = new LicenseServ();

                    // Each id is looked up inside the same transaction scope, and ids whose lookup
                    // returns null are skipped. For ids [A, B, C] with B not found, the response
                    // lists A and C. An exception on any id stops the loop and goes to the catch.
                    foreach (var li in licenseIds)
                    {
                        var licinfo = srv.GetLicense(li);
                        if (licinfo != null)
                            ret.Licenses.Add(licinfo);
                    }

                    // Completing the scope only after the whole loop leaves it uncompleted
                    // whenever any lookup throws.
                    tx.Complete();
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("License_GetByIds(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public VoidResp License_Delete(MethodCred cred, LicenseId licenseId)
        {
            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    srv.DeleteLicense(licenseId);
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("License_Delete(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseResp License_Get(MethodCred cred, LicenseId licenseId)
        {
            LicenseResp ret = new LicenseResp();

            try
            {
                LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();
                    var license = srv.GetLicense(licenseId);
                    ret.License = license;
                }

                ret.Ok();

            }
            catch (Exception ex)
            {
                logger.ErrorException("License_Get(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseResp License_Add(MethodCred cred, LicenseInfo licenseInfo)
        {
            LicenseResp ret = new LicenseResp();
            try
            {
                LicensingServer.Configure();
                
                // valid. licenseInfo
                ValidationResult valRes = licenseInfo.ValidateRequest("licenseInfo", default(ValidationType), null);
                // A null result means validation found nothing; otherwise its findings are
                // attached under "licenseInfo".
                if (valRes != null)
                    ret.ValidationResult.AddSubResult(valRes);

                // Check input
                if (ret.ValidationResult.AnyResult())
                {
                    throw new ValidateRequestEx("Invalid Request: " + ret.ValidationResult);
                }
                                
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();

                    // AddLicense returns the new license's id, which is used to read the license
                    // back for the response.
                    LicenseId licId = srv.AddLicense(licenseInfo);
                
                    ret.License = srv.GetLicense(licId);
                }

                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Controller.License_Add(...)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseResp License_Update(MethodCred cred, LicenseInfo licenseInfo)
        {
            LicenseResp ret = new LicenseResp();

            try
            {
                Services.LicensingServer.Configure();
                
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();

                    // The identifier is taken from the request before UpdateLicense runs, and is
                    // then used to reload the license for the response.
                    var licId = licenseInfo.Identifier;

                    srv.UpdateLicense(licenseInfo);
                    ret.License = srv.GetLicense(licId);
                }
                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Controller.License_update(...)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public LicenseResp License_UpdateComment(MethodCred cred, LicenseId licenseId, string comment)
        {
            LicenseResp ret = new LicenseResp();

            try
            {
                Services.LicensingServer.Configure();

                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                {
                    LicenseServ srv = new LicenseServ();

                    // The comment is passed as given, and the license is reloaded so the response
                    // reflects the update.
                    srv.UpdateLicenseComment(licenseId, comment);
                    ret.License = srv.GetLicense(licenseId);
                }
                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("Controller.License_UpdateComment(...)", ex);

                ret.AddErrorException(ex);
            }

            return ret;
        }

        public VoidResp FarmKey_Add(MethodCred cred, LicenseId licId, FarmKeyWsDto farmKeyWsDto)
        {
            VoidResp ret = new VoidResp();

            try
            {
                LicensingServer.Configure();

                // Declared outside the using blocks so the activation outcome can still be read
                // after the session and transaction scope are disposed.
                LicenseActivationResult result;

                using (BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                using(var tx = SessionFactory.TxScope())
                {
                    // CurrentUser is read while the session opened just above is still open.
                    License license = BiSessionFactory.CurrentUser.LoadLicense(licId);

                    // The web-service DTO is copied field by field into the domain FarmKeyDto:
                    // farm id, raw key, parameters, version and timestamp.
                    DomainServices.LicenseKeyManager.FarmKeyDto key = new DomainServices.LicenseKeyManager.FarmKeyDto();

                    key.FarmId = farmKeyWsDto.FarmId;
                    key.FarmKeyRaw = farmKeyWsDto.FarmKeyRaw;

                    key.Parameters = farmKeyWsDto.Parameters;
                    key.Version = farmKeyWsDto.Version;
                    key.TimeStamp = farmKeyWsDto.TimeStamp;

                    // Activate receives null as its second argument. Its result carries
                    // IsActivationError and ErrorMsg, which are checked after the scope closes.
                    result = license.Activate(key, null);
                    
                    // The scope is completed before the activation result is examined, so a
                    // reported activation error does not by itself leave the transaction
                    // uncompleted.
                    tx.Complete();
                }

                // A reported activation error becomes a LicenseActivationEx carrying ErrorMsg,
                // which the catch stores on the response like any other failure.
                if (result.IsActivationError == false)
                    ret.Ok();
                else
                    throw new LicenseActivationEx(result.ErrorMsg);

            }
            catch(Exception ex)
            {
                ret.AddErrorException(ex);
                logger.ErrorException("Controller.FarmKey_Add(...)", ex);
            }

            return ret;
        }
    }
}
