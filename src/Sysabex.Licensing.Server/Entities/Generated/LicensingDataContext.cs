/*
 * Defines the EF Core model of the licensing store on SQLite. It sets keys, unique indexes, owned
 * text and parameter collections, and the links between products, SolutionTemp rows, license
 * definitions and licenses. SessionFactory builds one context per session from the configured
 * connection string.
 */
using Microsoft.EntityFrameworkCore;

namespace Sysabex.Licensing.Server.Entities.Generated
{
    /// <summary>
    /// EF Core model of the licensing store.
    /// </summary>
    public class LicensingDataContext : DbContext
    {
        private readonly string m_ConnectionString;

        public LicensingDataContext(string connectionString)
        {
            m_ConnectionString = connectionString;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite(m_ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // The store rejects a second credential with the same user name.
            modelBuilder.Entity<Credential>().HasIndex(c => c.UserName).IsUnique();
            modelBuilder.Entity<LicParamType>().HasKey(t => t.Name);

            // The unique product key lets the activation service's SingleOrDefault lookup by key
            // find at most one product.
            modelBuilder.Entity<Product>().HasKey(p => p.Identifier);
            modelBuilder.Entity<Product>().HasIndex(p => p.ProductKey).IsUnique();
            // Texts are owned entities with their own Id key, so they are stored and deleted
            // together with their owner.
            modelBuilder.Entity<Product>().OwnsMany(p => p.Texts, t => t.HasKey(x => x.Id));
            modelBuilder.Entity<SolutionTemp>().HasKey(s => s.Identifier);
            modelBuilder.Entity<SolutionTemp>().OwnsMany(s => s.Texts, t => t.HasKey(x => x.Id));

            var link = modelBuilder.Entity<ProductSolutionTemp>();
            // The composite key allows one link row per product and SolutionTemp pair.
            link.HasKey(l => new { l.ProductIdentifier, l.SolutionTempIdentifier });
            link.HasOne<Product>().WithMany().HasForeignKey(l => l.ProductIdentifier);
            link.HasOne<SolutionTemp>().WithMany().HasForeignKey(l => l.SolutionTempIdentifier);

            var licenseDef = modelBuilder.Entity<LicenseDef>();
            licenseDef.HasKey(d => d.Identifier);
            licenseDef.HasOne<Product>().WithMany().HasForeignKey(d => d.ProductIdentifier).IsRequired();
            licenseDef.OwnsMany(d => d.Texts, t => t.HasKey(x => x.Id));
            // Each SubLicenseDef must belong to exactly one LicenseDef, through a foreign key the
            // model adds without a property.
            licenseDef.HasMany(d => d.SubLicenseDefs).WithOne().IsRequired();
            modelBuilder.Entity<SubLicenseDef>().OwnsMany(s => s.Parameters, p => p.HasKey(x => x.Id));

            var license = modelBuilder.Entity<License>();
            license.HasKey(l => l.Identifier);
            // ActivationServ relies on this navigation to select a product's licenses through
            // LicenseDef.ProductIdentifier.
            license.HasOne(l => l.LicenseDef).WithMany().HasForeignKey(l => l.LicenseDefIdentifier).IsRequired();
            // As with definitions, each SubLicense must belong to exactly one License.
            license.HasMany(l => l.SubLicenses).WithOne().IsRequired();
            modelBuilder.Entity<SubLicense>().OwnsMany(s => s.Parameters, p => p.HasKey(x => x.Id));
        }
    }
}
