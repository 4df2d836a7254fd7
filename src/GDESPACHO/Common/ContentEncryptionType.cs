/*
 * Encryption choices for message content; none, the default, is 0.
 */
namespace GDESPACHO.Common
{
    public enum ContentEncryptionType
    {
        none = 0,
        TripleDES,
        RijndaelManaged
    }
}
