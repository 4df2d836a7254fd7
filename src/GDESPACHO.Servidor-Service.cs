/*
 * Supplies the configuration element that yields the server-side encoding binding element, along
 * with a simple identity and principal pair for the server. ServerMessageEncodingElement creates a
 * ServerMessageEncodingBindingElement and copies its configured settings onto it. GESDESIdentity
 * reports every name as authenticated with type "basic". GESDESPrincipal works out its roles
 * lazily from the identity name, and code reads it back through the current thread's principal.
 */
namespace GDESPACHO.Servidor
{
    using System;
    using System.Security.Principal;
    using System.ServiceModel.Channels;
    using System.Threading;
    using GDESPACHO.Common;

    public class ServerMessageEncodingElement : CommonMessageEncodingElement
    {

        protected override BindingElement CreateBindingElement()
        {

            ServerMessageEncodingBindingElement bindingElement = new ServerMessageEncodingBindingElement();
            // The configured values must be copied onto the new element before it is returned;
            // otherwise WCF would receive an element with only its defaults.
            this.ApplyConfiguration(bindingElement);
            return bindingElement;

        }




        /// <summary>
        /// Must name the same type that CreateBindingElement returns, so the configuration system
        /// can match this element to its binding element.
        /// </summary>
        public override Type BindingElementType
        {
            get
            {

                return typeof(ServerMessageEncodingBindingElement);

            }
        }

    }

    public class GESDESIdentity : IIdentity
    {

        private string name;

        public GESDESIdentity(string name)
        {
            this.name = name;
        }

        public static GESDESIdentity Create(string name)
        {
            return new GESDESIdentity(name);
        }

        public string AuthenticationType
        {
            get { return "basic"; }
        }

 

        public bool IsAuthenticated
        {
            get { return true; }
        }

  

        public string Name
        {
            get { return name; }
        }

    }

    public partial class GESDESPrincipal : IPrincipal
    {

        private IIdentity identity;

        private string[] roles = null;

        public GESDESPrincipal(IIdentity identity)
        {
            this.identity = identity;
        }

        public static GESDESPrincipal Create(IIdentity identity)
        {
            return new GESDESPrincipal(identity);
        }

        public bool IsInRole(string role)
        {
            // A null Roles array, as for any name other than "admin", gives false. Array.IndexOf
            // uses an exact, case-sensitive string match.
            return Roles != null && Array.IndexOf(Roles, role) >= 0;
        }

        public static GESDESPrincipal Current
        {
            // Yields null when the thread's principal is unset or is some other IPrincipal type.
            get { return Thread.CurrentPrincipal as GESDESPrincipal; }
        }

        public IIdentity Identity
        {
            get { return identity; }
        }

        public string[] Roles
        {
            // EnsureRoles runs on every read, so for "admin" a fresh array is built each time.
            get { EnsureRoles(); return roles; }
        }


        protected virtual void EnsureRoles()
        {
            // Only the exact, case-sensitive name "admin" gets roles; overriders of EnsureRoles
            // decide roles for everyone else.
            if (identity.Name == "admin")
            {
                roles = new string[] { "Administrator", "Manager", "Employee" };
            }
        }

    }
}
