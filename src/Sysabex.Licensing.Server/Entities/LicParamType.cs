/*
 * Entity for a license parameter type, which holds only its name.
 */
namespace Sysabex.Licensing.Server.Entities
{
    public class LicParamType
    {
        public string Name { get; set; }
    }
}
