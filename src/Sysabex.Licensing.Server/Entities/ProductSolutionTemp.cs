namespace Sysabex.Licensing.Server.Entities
{
    /// <summary>
    /// Link of a product to a solution template.
    /// </summary>
    public class ProductSolutionTemp
    {
        /// <summary>
        /// Both ends are referenced by identifier string, not by numeric id.
        /// </summary>
        public string ProductIdentifier { get; set; }

        public string SolutionTempIdentifier { get; set; }
    }
}
