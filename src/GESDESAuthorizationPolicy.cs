/*
 * Copies the principal stored by GESDESAuthenticationManager into the WCF evaluation context, so
 * the service sees it as the caller's principal and identity list. It depends on that manager
 * having run first for the same message.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Security.Principal;
using System.ServiceModel;

namespace GDESPACHO.Servidor
{
    public class GESDESAuthorizationPolicy : IAuthorizationPolicy
    {
        private Guid id = Guid.NewGuid();

        public GESDESAuthorizationPolicy()
        {
        }

        // Check the Message properties established by the GESDESAuthenticationManager
        public bool Evaluate(EvaluationContext evaluationContext, ref object state)
        {
            IPrincipal principal = OperationContext.Current.IncomingMessageProperties["Principal"] as IPrincipal;

            evaluationContext.Properties["Principal"] = principal;
            evaluationContext.Properties["Identities"] = new List<IIdentity>() { principal.Identity };
            // Returning true tells WCF this policy is finished and need not be evaluated again.
            return true;
        }

        private IIdentity GetClientIdentity(EvaluationContext evaluationContext)
        {
            object obj;

            // Throws when the Identities entry is absent, is not an IList<IIdentity>, or is empty;
            // otherwise the first identity is returned.
            if (evaluationContext.Properties.TryGetValue("Identities", out obj) == false) throw new Exception("No identity found");
            IList<IIdentity> identities = obj as IList<IIdentity>;
            if (identities == null || identities.Count <= 0) throw new Exception("No identity found");
            return identities[0];
        }

        public ClaimSet Issuer
        {
            get { return ClaimSet.System; }
        }

        public string Id
        {
            get { return id.ToString(); }
        }
    }
}
