/*
 * Transfer form of a description: a list of texts, each a language symbol with its text, starting
 * empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    [DataContract]
    public class DescriptionInfo
    {
        [DataMember]
        public IList<DescriptionTextInfo> Texts = new List<DescriptionTextInfo>();
    }

    [DataContract]
    public class DescriptionTextInfo
    {
        [DataMember]
        public string LanguageSymbol;

        [DataMember]
        public string Text;
    }
}
