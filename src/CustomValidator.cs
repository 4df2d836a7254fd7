/*
 * Username and password check set on the Sidunea host; any non-empty pair passes, and a null or
 * empty value on either side is rejected with SecurityTokenException.
 */
using System.Data.SqlClient;

namespace GDESPACHO.Servidor
{    
    sealed partial class CustomValidator : System.IdentityModel.Selectors.UserNamePasswordValidator
    {
        /// <summary>
        /// Refuses an empty user name or password
        /// </summary>
        public override void Validate(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                throw new System.IdentityModel.Tokens.SecurityTokenException("Usuario o contraseña vacíos");
        }
    }
}
