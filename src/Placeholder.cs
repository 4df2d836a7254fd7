/*
 * Declares an empty class with no members or behaviour.
 */
namespace GDESPACHO.Servidor
{
    sealed class Placeholder
    {
    }
}
