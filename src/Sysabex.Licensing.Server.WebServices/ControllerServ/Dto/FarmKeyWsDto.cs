/*
 * Serializable data contract with the same fields as LicenseKeyManager.FarmKeyDto: farm id, raw
 * key text, parameters, version and time stamp.
 */
using System;
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.WebServices.ControllerServ.Dto
{
    [DataContract]
    public class FarmKeyWsDto
    {
        [DataMember]
        public string FarmId;

        [DataMember]
        public string FarmKeyRaw;

        [DataMember]
        public string Parameters;

        [DataMember]
        public string Version;

        [DataMember]
        public DateTime TimeStamp;
    }
}
