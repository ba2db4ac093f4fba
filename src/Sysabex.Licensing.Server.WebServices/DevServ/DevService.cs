/*
 * Development service that empties and reseeds the licensing store and adds licenses with a chosen
 * creation date. MetadataEnsureExists and TruncateRepository call LicensingServer.Configure, open
 * a session, truncate everything, and report any exception inside the VoidResp rather than
 * throwing it. License_Add hands the work to Controller.License_Add, then opens a session with the
 * caller's credentials and a transaction scope to overwrite the new license's CreatedDate with the
 * one the caller sent.
 */
using System;
using System.Linq;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services;
using Sysabex.Licensing.Server.Services.MetaData;
using Sysabex.Common.LinqToSql.Session.Core;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.ControllerServ;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.InfoObjs;

namespace Sysabex.Licensing.Server.WebServices.DevServ
{
	public class DevService : IDevService
	{
		public VoidResp MetadataEnsureExists()
		{
			VoidResp response = new VoidResp();
			try
			{
				LicensingServer.Configure();
				using (ISession session = SessionFactory.OpenSession())
				{
					// Truncation runs before FillMetaData, so the metadata is written into an
					// empty store and persisted by SubmitChanges.
					SessionFactory.Instance.TruncateAll();
					MetaData metaData = new MetaData();
					metaData.FillMetaData();
					session.SubmitChanges();
				}
				response.Ok();
			}
			catch (Exception e)
			{
				response.AddErrorException( e );
			}
			return response;
		}

		public VoidResp TruncateRepository()
		{
			VoidResp response = new VoidResp();
			try
			{
				LicensingServer.Configure();
				using (SessionFactory.OpenSession())
					SessionFactory.Instance.TruncateAll();
				response.Ok();
			}
			catch (Exception e)
			{
				response.AddErrorException( e );
			}
			return response;
		}

		public LicenseResp License_Add(MethodCred cred, LicenseInfo licenseInfo)
		{
			var controller = new Controller();
			var resp = controller.License_Add(cred, licenseInfo);

			using (BiSessionFactory.OpenSession(cred.UserName, cred.PasswordRaw))
			using (var scope = SessionFactory.TxScope()) {
				var licQry = scope.Session.GetDataSource<License>();
				// Single throws unless exactly one license has the identifier the caller sent.
				var lic = licQry.Single(l => l.Identifier == licenseInfo.Identifier.Identifier);
				lic.CreatedDate = licenseInfo.CreatedDate;
				scope.Session.SubmitChanges();
				scope.Complete();
			}

			return resp;
		}

		public void DevServ()
		{
		}
	}
}
