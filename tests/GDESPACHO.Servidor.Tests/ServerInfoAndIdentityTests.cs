/*
 * Checks the endpoint that hands out the server's RSA public key and clock. It also checks how
 * GESDESPrincipal assigns roles by user name and how CustomValidator rejects empty credentials.
 */
using System;
using System.IdentityModel.Tokens;
using GDESPACHO.Common;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    public class ServerInfoAndIdentityTests
    {
        public ServerInfoAndIdentityTests(ServerWindow window)
        {
        }

        [Fact]
        public void ServerInfoGivesThePublicKeyAndTheTime()
        {
            // The XML key must include Modulus and Exponent but not D, the RSA private exponent,
            // so only the public half leaves the server.
            ServerInfo info = ServerWindow.Client<IServerInfoService>("GDESPACHO.Servidor.ServerInfoService").GetServerInfo();
            Assert.Contains("<Modulus>", info.XmlKey);
            Assert.Contains("<Exponent>", info.XmlKey);
            Assert.DoesNotContain("<D>", info.XmlKey);
            Assert.InRange(info.DateTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AdminHasItsRolesOthersNoneAndEmptyCredentialsAreRefused()
        {
            GESDESPrincipal admin = GESDESPrincipal.Create(GESDESIdentity.Create("admin"));
            Assert.Equal("admin", admin.Identity.Name);
            Assert.True(admin.IsInRole("Administrator"));
            Assert.True(admin.IsInRole("Employee"));
            Assert.False(admin.IsInRole("Auditor"));
            // The roles depend only on the name: admin is Administrator and Employee, and any
            // other name holds none.
            Assert.False(GESDESPrincipal.Create(GESDESIdentity.Create("pedro")).IsInRole("Employee"));

            var validator = new CustomValidator();
            // A nonempty name and password pass without an exception. An empty name or a null
            // password throws SecurityTokenException.
            validator.Validate("pedro", "clave");
            Assert.Throws<SecurityTokenException>(() => validator.Validate("", "clave"));
            Assert.Throws<SecurityTokenException>(() => validator.Validate("pedro", null));
        }
    }
}
