/*
 * Data class for a document: two strings, CVEENTDOC and DESENTDOC.
 */
namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Documento
    /// </summary>
    public class tblentdoc
    {
        public string CVEENTDOC { get; set; }
        public string DESENTDOC { get; set; }
    }
}
