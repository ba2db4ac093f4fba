/*
 * Filter on language symbols. The constructor copies the given symbols into a list and keeps null
 * as null. Accepts takes any symbol when the list is null or empty, otherwise only listed ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Sysabex.Licensing.Server.Services.Dto.Common
{
    /// <summary>
    /// Languages whose texts are returned; null or empty means all.
    /// </summary>
    [DataContract]
    public class LangFilterInfo
    {
        [DataMember]
        public IList<string> LanguageSymbols;

        public LangFilterInfo(IEnumerable<string> languageSymbols)
        {
            LanguageSymbols = languageSymbols == null ? null : languageSymbols.ToList();
        }

        public bool Accepts(string languageSymbol)
        {
            // Contains uses ordinal string equality, so a list holding "de" accepts "de" but not
            // "DE".
            return LanguageSymbols == null || LanguageSymbols.Count == 0 || LanguageSymbols.Contains(languageSymbol);
        }
    }
}
