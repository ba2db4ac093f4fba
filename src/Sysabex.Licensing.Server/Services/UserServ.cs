using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Services.Base;

namespace Sysabex.Licensing.Server.Services
{
    public class UserServ : ServiceBase
    {
        private const int SaltSize = 16;
        private const int HashIterations = 10000;

        /// <summary>
        /// The credential of that name and password, or null.
        /// </summary>
        public Credential GetUser(string userName, string passRaw)
        {
            // SingleOrDefault throws if two credentials share the user name. No match gives null.
            var credential = Source<Credential>().SingleOrDefault(c => c.UserName == userName);
            if (credential == null)
                return null;
            // Salted values are "salt:hash". A Base64 SHA-256 value contains no colon, so it
            // splits into one part.
            string[] parts = credential.PasswordHash.Split(':');
            if (parts.Length == 1)
            {
                // a hash of a store written before salted hashes: it is replaced at the first sign-in
                if (credential.PasswordHash != LegacyHash(passRaw))
                    return null;
                credential.PasswordHash = HashPassword(passRaw);
                Session.SubmitChanges();
                return credential;
            }
            // The stored salt and the fixed iteration count reproduce the stored 32 bytes only for
            // the right password. A malformed Base64 part throws FormatException.
            return Derive(passRaw, Convert.FromBase64String(parts[0])).SequenceEqual(Convert.FromBase64String(parts[1])) ? credential : null;
        }

        public long AddUser(string userName, string passRaw)
        {
            var credential = new Credential { UserName = userName, PasswordHash = HashPassword(passRaw) };
            Source<Credential>().Add(credential);
            Session.SubmitChanges();
            // Id is read only after SubmitChanges, which fills in the store-generated key.
            return credential.Id;
        }

        /// <summary>
        /// Base64 of a new random salt, a colon, and Base64 of the PBKDF2 (HMAC-SHA256) hash of the password with that salt.
        /// </summary>
        public static string HashPassword(string passRaw)
        {
            var salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            // A 16-byte salt gives 24 Base64 characters and a 32-byte hash gives 44, so every new
            // value has 69 characters.
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(Derive(passRaw, salt));
        }

        private static byte[] Derive(string passRaw, byte[] salt)
        {
            // A null password hashes like the empty string. Changing the iterations, the algorithm
            // or the length makes every stored salted hash fail.
            using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(passRaw ?? string.Empty), salt, HashIterations, HashAlgorithmName.SHA256))
                return kdf.GetBytes(32);
        }

        private static string LegacyHash(string passRaw)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(passRaw ?? string.Empty)));
        }
    }
}
