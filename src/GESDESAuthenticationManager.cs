/*
 * Authenticates each incoming WCF message by reading credentials from its headers and rejecting
 * expired ones. It then stores a principal for the user under the message property "Principal",
 * where GESDESAuthorizationPolicy later picks it up.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.IdentityModel.Policy;
using System.Security.Principal;
using System.Security.Authentication;
using System.Security.Cryptography.Xml;
using GDESPACHO.Common;

namespace GDESPACHO.Servidor
{
    public class GESDESAuthenticationManager : ServiceAuthenticationManager
    {
        public GESDESAuthenticationManager()
        {

        }

        public override ReadOnlyCollection<IAuthorizationPolicy> Authenticate(ReadOnlyCollection<IAuthorizationPolicy> authPolicy,
            Uri listenUri, ref Message message)
        {
            Credentials salida = Credentials.FromMessageHeader(message);
            CheckCredentials(salida);

            //Costruimos un identity
            GESDESIdentity identity = GESDESIdentity.Create(salida.UserName);
            IPrincipal newPrincipal = GESDESPrincipal.Create(identity);

            message.Properties["Principal"] = newPrincipal;

            // The incoming policies are passed through untouched; the principal travels only in
            // the message property.
            return authPolicy;
        }

        public void CheckCredentials(Credentials credentials)
        {
            // Compared against local time, so credentials whose Expires equals the current time
            // still pass.
            if (credentials.Expires < DateTime.Now)
            {
                throw new AuthenticationException("The credentials have expired.");
            }
        }
    }
}
