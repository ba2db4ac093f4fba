/*
 * Stored user record with a hashed password. LoadLicense fetches a license by its identifier
 * through the thread's current session.
 */
using System.Linq;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.Services.Dto.License;

namespace Sysabex.Licensing.Server.Entities
{
    public class Credential
    {
        public long Id { get; set; }

        public string UserName { get; set; }

        public string PasswordHash { get; set; }

        public License LoadLicense(LicenseId licenseId)
        {
            string identifier = licenseId.Identifier;
            // Single throws when no license, or more than one, has this identifier.
            return SessionFactory.CurrentSession.GetDataSource<License>().Single(l => l.Identifier == identifier);
        }
    }
}
