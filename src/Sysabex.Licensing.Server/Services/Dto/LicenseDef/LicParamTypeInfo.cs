/*
 * Data contract carrying only the name of a license parameter type.
 */
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    [DataContract]
    public class LicParamTypeInfo
    {
        [DataMember]
        public string Name;
    }
}
