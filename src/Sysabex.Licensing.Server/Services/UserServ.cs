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
        /// <summary>
        /// The credential of that name and password, or null.
        /// </summary>
        public Credential GetUser(string userName, string passRaw)
        {
            string hash = HashPassword(passRaw);
            return Source<Credential>().SingleOrDefault(c => c.UserName == userName && c.PasswordHash == hash);
        }

        public long AddUser(string userName, string passRaw)
        {
            var credential = new Credential { UserName = userName, PasswordHash = HashPassword(passRaw) };
            Source<Credential>().Add(credential);
            Session.SubmitChanges();
            return credential.Id;
        }

        public static string HashPassword(string passRaw)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(passRaw ?? string.Empty)));
        }
    }
}
