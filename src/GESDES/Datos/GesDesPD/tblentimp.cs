/*
 * Data class for an importer sent through the GESDES contract; its first field CVEENTIMP is a
 * string, matching EliminarImportador's string id, and every field through EMAENTIMP is a string.
 */
namespace GESDES.Datos.GesDesPD
{
    /// <summary>
    /// Importador
    /// </summary>
    public class tblentimp
    {
        public string CVEENTIMP { get; set; }
        public string TIPDOCIMP { get; set; }
        public string NUMDOCIMP { get; set; }
        public string PRODOCIMP { get; set; }
        public string NOMENTIMP { get; set; }
        public string NIVCOMIMP { get; set; }
        public string OTRNIVCOMIMP { get; set; }
        public string DOMENTIMP { get; set; }
        public string CIUENTIMP { get; set; }
        public string PAIENTIMP { get; set; }
        public string TELENTIMP { get; set; }
        public string FAXENTIMP { get; set; }
        public string EMAENTIMP { get; set; }
    }
}
