/*
 * Short transfer form of a license for listings: identity, definition, product, comment, creation
 * date and farm, where a null farm means the license is free.
 */
using System;
using System.Runtime.Serialization;
using Sysabex.Licensing.Server.Services.Dto.LicenseDef;
using Sysabex.Licensing.Server.Services.Dto.Product;

namespace Sysabex.Licensing.Server.Services.Dto.License
{
    [DataContract]
    public class LicenseShortInfo
    {
        [DataMember]
        public LicenseId Identifier;

        [DataMember]
        public LicenseDefId LicenseDef;

        [DataMember]
        public ProductIdInfo Product;

        [DataMember]
        public string Comment;

        [DataMember]
        public DateTime CreatedDate;

        [DataMember]
        public string FarmId;
    }
}
