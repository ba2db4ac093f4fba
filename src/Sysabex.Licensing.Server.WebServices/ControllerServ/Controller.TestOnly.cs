/*
 * Adds licenses or license definitions with a caller-chosen creation date, and adds user
 * credentials. The two Dev_ methods first run the normal add path. Only if it reports success do
 * they open a fresh session and transaction, load the new entity by identifier, overwrite
 * CreatedDate on it and on its first sub-entity, then submit and complete. Credential_Add looks up
 * the calling user through UserServ before creating the new user in the same transaction.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using NLog;

using Sysabex.Common.LinqToSql.Session.Core;

using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.DomainServices;

using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Sysabex.Common.TM.Ext;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
    public partial class Controller : IController
    {
        public LicenseResp Dev_License_Add(MethodCred cred, LicenseInfo licenseInfo)
        {
            // The full add path runs first, with validation and error capture; the date override
            // applies only when it reports IsOk.
            LicenseResp licAddResult = License_Add(cred, licenseInfo);

            if (licAddResult.IsOk)
            {
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                using (var tx = SessionFactory.TxScope())
                {
                    // Single throws unless exactly one license has the returned identifier, and
                    // this block has no catch of its own.
                    var lic = tx.Session.GetDataSource<License>()
                        .Single(l => l.Identifier == licAddResult.License.Identifier);

                    lic.CreatedDate = licenseInfo.CreatedDate;
                    lic.SubLicenses.First().CreatedDate = licenseInfo.CreatedDate;

                    // The returned response is still the one from License_Add, so it carries the
                    // dates read before this override.
                    tx.Session.SubmitChanges();

                    tx.Complete();
                }
            }
            return licAddResult;
        }

        public LicenseDefResp Dev_LicenseDef_Add(MethodCred cred, LicenseDefInfo licenseDefInfo)
        {
            LicenseDefResp licDefAddResult = LicenseDef_Add(cred, licenseDefInfo);

            if (licDefAddResult.IsOk)
            {
                using (var biSession = BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
                using (var tx = SessionFactory.TxScope())
                {
                    var licDef = tx.Session.GetDataSource<LicenseDef>()
                        .Single(l => l.Identifier == licDefAddResult.LicenseDef.Identifier);

                    licDef.CreatedDate = licenseDefInfo.CreatedDate;
                    licDef.SubLicenseDefs.First().CreatedDate = licenseDefInfo.CreatedDate;

                    tx.Session.SubmitChanges();

                    tx.Complete();
                }
            }
            return licDefAddResult;
        }

        public AddCredentialResp Credential_Add(string username, string passRaw, string usernameNew, string passRawNew)
        {
            var ret = new AddCredentialResp();

            try
            {
                SessionFactory.Configure();

                UserServ srv = new UserServ();
                using (var session = SessionFactory.OpenSession())
                using (var tx = SessionFactory.TxScope())
                {
                    // A null lookup throws AccessDeniedEx, which the catch records on the
                    // response, so no user is added.
                    Credential currUser = srv.GetUser(username, passRaw);
                    if (currUser == null)
                        throw new AccessDeniedEx("Credential_Add()");

                    ret.CredentialId = srv.AddUser(usernameNew, passRawNew);

                    tx.Complete();
                }

                ret.Ok();
            }
            catch (Exception ex)
            {
                logger.ErrorException("ControllerWS.Credential_Add(..)", ex);

                ret.AddErrorException(ex);
            }

            return ret;

        }
    }
}
