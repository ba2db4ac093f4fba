/*
 * Enum of run modes; WarmApp is its only member.
 */
namespace Sysabex.Licensing.Server.Core
{
    public enum RunMode
    {
        WarmApp
    }
}
