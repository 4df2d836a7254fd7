/*
 * Data class for a declarant sent through the GESDES contract: an int key CVEENTDEC, matching
 * EliminarDeclarante's int id, a string CVEENTIMP named like tblentimp's first field, and strings
 * TIPDOCDEC to OBSENTDEC.
 */
namespace GESDES.Datos.GesDesPD
{
    /// <summary>
    /// Declarante
    /// </summary>
    public class tblentdec
    {
        public int CVEENTDEC { get; set; }
        public string CVEENTIMP { get; set; }
        public string TIPDOCDEC { get; set; }
        public string NUMDOCDEC { get; set; }
        public string PRODOCDEC { get; set; }
        public string NOMENTDEC { get; set; }
        public string DIRENTDEC { get; set; }
        public string CIUENTDEC { get; set; }
        public string TELENTDEC { get; set; }
        public string FIRENTDEC { get; set; }
        public string NIDENTDEC { get; set; }
        public string OBSENTDEC { get; set; }
    }
}
