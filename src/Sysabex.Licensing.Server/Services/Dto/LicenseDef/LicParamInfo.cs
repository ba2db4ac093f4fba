using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.LicenseDef
{
    /// <summary>
    /// A license parameter: its type's name and its value.
    /// </summary>
    [DataContract]
    public class LicParamInfo
    {
        [DataMember]
        public string Name;

        [DataMember]
        public string Value;
    }
}
