/*
 * One named parameter value; Id gives the order of values inside a license key.
 */
namespace Sysabex.Licensing.Server.Entities
{
    public class ParamValue
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
