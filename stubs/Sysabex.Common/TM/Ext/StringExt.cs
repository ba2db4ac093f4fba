// Replacement of the maker's Sysabex.Common.TM.Ext (not available here): only the members this project calls.
namespace Sysabex.Common.TM.Ext
{
    public static class StringExt
    {
        public static string StrFormat(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
