/*
 * Tests for sign-in, credential creation, store truncation and WCF hosting of the licensing
 * server. Most tests call Controller and DevService in-process with a MethodCred, then check IsOk
 * or the exception type named in the response. Each test starts from the metadata that the
 * TestBase constructor writes. The hosting test opens the configured hosts and calls the same
 * services over HTTP.
 */
using System.Linq;
using System.ServiceModel;
using Sysabex.Licensing.Server.Core;
using Sysabex.Licensing.Server.Core.Exceptions;
using Sysabex.Licensing.Server.Entities;
using Sysabex.Licensing.Server.Repository;
using Sysabex.Licensing.Server.WebServices;
using Sysabex.Licensing.Server.WebServices.ControllerServ;
using Sysabex.Licensing.Server.WebServices.DevServ;
using Sysabex.Licensing.Server.WebServices.InfoObjs;
using Xunit;

namespace Sysabex.Licensing.Server.Tests
{
    public class SessionTests : TestBase
    {
        [Fact]
        public void MetadataEnsureExists_WritesParameterTypesAndAdministrator()
        {
            var resp = Controller.LicenseDef_GetParameterTypes(Admin);

            Assert.True(resp.IsOk);
            // Assert.Equal compares the sequences in order, so the three names must come back in
            // exactly this order.
            Assert.Equal(new[] { "Edition", "ExpirationDate", "MaxUsers" }, resp.ParameterTypes.Select(t => t.Name));
        }

        [Fact]
        public void SignIn_WrongPassword_AnswersAccessDenied()
        {
            // The user name stays valid and only the password differs, so the denial comes from
            // the password check.
            var cred = new MethodCred { UserName = Admin.UserName, PasswordRaw = Admin.PasswordRaw + "x" };

            AssertError<AccessDeniedEx>(Controller.Product_GetAll(cred, null));
        }

        [Fact]
        public void TruncateRepository_EmptiesStore()
        {
            Assert.True(new DevService().TruncateRepository().IsOk);

            // The test expects even the configured administrator to be refused afterwards, so
            // truncation must also remove the stored credentials.
            AssertError<AccessDeniedEx>(Controller.Product_GetAll(Admin, null));
        }

        [Fact]
        public void CredentialAdd_NewUserSignsIn_OnlyForSignedInCaller()
        {
            var resp = Controller.Credential_Add(Admin.UserName, Admin.PasswordRaw, "operator", "secret");

            Assert.True(resp.IsOk);
            Assert.True(resp.CredentialId > 0);
            Assert.True(Controller.Product_GetAll(new MethodCred { UserName = "operator", PasswordRaw = "secret" }, null).IsOk);
            // The new user exists but the password is wrong, so Credential_Add must check the
            // caller before adding anything.
            AssertError<AccessDeniedEx>(Controller.Credential_Add("operator", "wrong", "other", "pass"));

            Assert.True(Controller.Credential_Add(Admin.UserName, Admin.PasswordRaw, "operator2", "secret").IsOk);
            // Reading the Credential data source needs an open session; the using block closes it
            // after the query.
            using (BiSessionFactory.OpenSession(Admin.UserName, Admin.PasswordRaw))
                Assert.Equal(2, SessionFactory.CurrentSession.GetDataSource<Credential>().Where(c => c.UserName.StartsWith("operator")).Select(c => c.PasswordHash).Distinct().Count());
        }

        [Fact]
        public void Host_FromAppConfig_AnswersOverHttp()
        {
            // The finally block closes every host even when an assertion fails, so port 8731 is
            // free for later runs.
            var hosts = Program.OpenHosts();
            try
            {
                var binding = new BasicHttpBinding();
                var dev = new ChannelFactory<IDevService>(binding, new EndpointAddress("http://localhost:8731/DevService")).CreateChannel();
                var controller = new ChannelFactory<IController>(binding, new EndpointAddress("http://localhost:8731/Controller")).CreateChannel();

                Assert.True(dev.MetadataEnsureExists().IsOk);
                var resp = controller.LicenseDef_GetParameterTypes(Admin);
                Assert.True(resp.IsOk);
                // Three is the count of parameter types checked in-process in the metadata test.
                Assert.Equal(3, resp.ParameterTypes.Count);
            }
            finally
            {
                foreach (var host in hosts)
                    host.Close();
            }
        }
    }
}
