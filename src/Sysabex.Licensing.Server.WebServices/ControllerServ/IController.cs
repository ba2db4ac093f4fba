/*
 * Declares the WCF administration contract for licenses, license definitions, products and
 * solution templates. Every operation except Credential_Add takes a MethodCred with a user name
 * and raw password as its first argument. Results come back in ResponseBase subtypes that pair the
 * status with a payload, and operations with no payload return VoidResp. Several update operations
 * take a removeNotExistngLanguages flag, and several reads take a language filter, either as
 * LangFilterInfo or as a string array.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sysabex.Licensing.Server.Entities.Generated;
using Sysabex.Licensing.Server.Services.Dto.License;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Common;
using Sysabex.Licensing.Server.Services.Dto.Product;
using Sysabex.Licensing.Server.WebServices.Common;
using Sysabex.Licensing.Server.WebServices.ControllerServ.Dto;
using Sysabex.Licensing.Server.WebServices.InfoObjs;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ
{
	[ServiceContract]
	public interface IController
	{

    /// <summary>
    /// Development variant of adding a license, with the same parameters and response type as
    /// License_Add.
    /// </summary>
    [OperationContract]
		LicenseResp Dev_License_Add(MethodCred cred, LicenseInfo licenseInfo);

    [OperationContract]
    LicenseDefResp Dev_LicenseDef_Add(MethodCred cred, LicenseDefInfo licenseDefInfo);

		#region => licenses

		/// <summary>
		/// The null default is a C# feature and is not part of the WCF message, so remote clients
		/// send the filter explicitly or as null; the response carries one page with Pager and
		/// TotalCount.
		/// </summary>
		[OperationContract]
		LicenseListResp License_GetList(MethodCred cred, LicensesFilter filter = null);
		/// <summary>
		/// Returns full LicenseInfo records for the given ids, unlike the short summaries of
		/// License_GetList; the filter default behaves as above.
		/// </summary>
		[OperationContract]
		LicenseFullListResp License_GetByIds(MethodCred cred, IList<LicenseId> licenseIds, LicensesFilter filter = null);

		[OperationContract]
		VoidResp License_Delete(MethodCred cred, LicenseId licenseId);

		[OperationContract]
		LicenseResp License_Get(MethodCred cred, LicenseId licenseId);

    /// <summary>
    /// License_Add and License_Update both return the resulting LicenseInfo inside LicenseResp.
    /// </summary>
    [OperationContract]
     LicenseResp License_Add(MethodCred cred, LicenseInfo licenseInfo);
		
		[OperationContract]
		LicenseResp License_Update(MethodCred cred, LicenseInfo licenseInfo);
    /// <summary>
    /// Attaches a farm key, sent as FarmKeyWsDto, to the license named by licId.
    /// </summary>
    [OperationContract]
    VoidResp FarmKey_Add(MethodCred cred, LicenseId licId, FarmKeyWsDto farmKeyWsDto);

		#endregion



		#region => licenseDefs

		/// <summary>
		/// Rows are narrowed by rowFilter and languages by langFilter; the result holds short
		/// summaries.
		/// </summary>
		[OperationContract]
		LicenseDefListResp LicenseDef_GetList(MethodCred cred, LicenseDefRowFilter rowFilter, LangFilterInfo langFilter);
		/// <summary>
		/// The same removeNotExistngLanguages flag appears on Product_Update and
		/// SolutionTemp_Update.
		/// </summary>
		[OperationContract]
		LicenseDefResp LicenseDef_Update(MethodCred cred, LicenseDefInfo licenseDef, bool removeNotExistngLanguages);
		[OperationContract]
		LicenseDefResp LicenseDef_Add(MethodCred cred, LicenseDefInfo licenseDef);
		/// <summary>
		/// Takes only credentials and returns the available license parameter types.
		/// </summary>
		[OperationContract]
		LicenseParamTypesResp LicenseDef_GetParameterTypes(MethodCred cred);
		/// <summary>
		/// Returns a LicenseDefInfo for the given product inside LicenseDefResp.
		/// </summary>
		[OperationContract]
		LicenseDefResp LicenseDef_GetTemplate(MethodCred cred, ProductIdInfo productId);
		#endregion


		#region LicenseDef

		/// <summary>
		/// Sits in the LicenseDef region but acts on a license and returns LicenseResp.
		/// </summary>
		[OperationContract]
		LicenseResp License_UpdateComment(MethodCred cred, LicenseId licenseId, string comment);
		#endregion

    #region => products

    /// <summary>
    /// Returns the bare ResponseBase rather than a typed response, so no product data comes back.
    /// </summary>
    [OperationContract]
    ResponseBase Product_Add(MethodCred cred, ProductInfo prodInfo);

    /// <summary>
    /// Languages are filtered by a plain string array here, while solution template reads use
    /// LangFilterInfo.
    /// </summary>
    [OperationContract]
    ProductListResp Product_GetAll(MethodCred cred, string[] languagesSymbolsFilter);

    /// <summary>
    /// Same as Product_GetAll, narrowed to products for the given solution template.
    /// </summary>
    [OperationContract]
    ProductListResp Product_GetAllBy(MethodCred cred, SolutionTempIdInfo solutionTempId,
                                            string[] languagesSymbolsFilter);

    [OperationContract]
    ProductResp Product_Get(MethodCred cred, ProductIdInfo productIdentifier, string[] languagesSymbolsFilter);

    [OperationContract]
    ProductResp Product_Update(MethodCred cred, ProductInfo prodInfo, bool removeNotExistngLanguages);

    /// <summary>
    /// Sends a product id with a whole list of solution template ids in one call.
    /// </summary>
    [OperationContract]
    VoidResp Product_UpdateSolutionTempAssociations(MethodCred cred, ProductIdInfo prodId,
                                                           IList<SolutionTempIdInfo> solutionTempIds);
    [OperationContract]
    VoidResp Product_Delete(MethodCred cred, ProductIdInfo productId);
    #endregion

    #region => solution templates

    [OperationContract]
    VoidResp SolutionTemp_Add(MethodCred cred, SolutionTempInfo solutionTempInfo);

    /// <summary>
    /// Takes no language filter, unlike SolutionTemp_GetAll.
    /// </summary>
    [OperationContract]
    SolutionTempListResp SolutionTemp_GetAllOld(MethodCred cred);

    [OperationContract]
    SolutionTempListResp SolutionTemp_GetAll(MethodCred cred, LangFilterInfo langFilter);
    
    /// <summary>
    /// Obsolete, so C# callers get a build warning; SolutionTemp_GetAllBy is the variant that takes
    /// a language filter.
    /// </summary>
    [Obsolete]
    [OperationContract]
    SolutionTempListResp SolutionTemp_GetAllByOld(MethodCred cred, ProductIdInfo productId);

    [OperationContract]
    SolutionTempListResp SolutionTemp_GetAllBy(MethodCred cred, ProductIdInfo productId,
                                                      LangFilterInfo langFilter);

    [OperationContract]
    SolutionTempResp SolutionTemp_Get(MethodCred cred, SolutionTempIdInfo solTempId);

    [OperationContract]
    SolutionTempResp SolutionTemp_Update(MethodCred cred, SolutionTempInfo solutionTempInfo,
                                                bool removeNotExistngLanguages);

    [OperationContract]
    VoidResp SolutionTemp_Delete(MethodCred cred, SolutionTempIdInfo solTempId);
    #endregion

    #region manage users (sec/cred)

    /// <summary>
    /// The only operation without MethodCred: the caller's user name and raw password travel as
    /// strings beside the new ones.
    /// </summary>
    [OperationContract]
    AddCredentialResp Credential_Add(string username, string passRaw, string usernameNew, string passRawNew);
    #endregion
  }
}
