/*
 * Data class for a port: two strings, CVEPTOPAI and DESPTOPAI.
 */
namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Puerto
    /// </summary>
    public class tblptopai
    {
        public string CVEPTOPAI { get; set; }
        public string DESPTOPAI { get; set; }
    }
}
