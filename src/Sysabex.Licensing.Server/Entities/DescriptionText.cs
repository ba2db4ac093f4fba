/*
 * One text of a description in a single language, keyed by Id.
 */
namespace Sysabex.Licensing.Server.Entities
{
    public class DescriptionText
    {
        public long Id { get; set; }

        public string LanguageSymbol { get; set; }

        public string Text { get; set; }
    }
}
