using System.Data.SqlClient;

namespace GDESPACHO.Servidor
{    
    sealed partial class CustomValidator : System.IdentityModel.Selectors.UserNamePasswordValidator
    {

    }
}
