/*
 * Data class for a supplier sent through the GESDES contract: an int CVEENTPRV, matching
 * EliminarProveedor's int id, then strings NOMENTPRV to EMAENTPRV.
 */
namespace GESDES.Datos.GesDesPD
{
    /// <summary>
    /// Proveedor
    /// </summary>
    public class tblentprv
    {
        public int CVEENTPRV { get; set; }
        public string NOMENTPRV { get; set; }
        public string TIPENTPRV { get; set; }
        public string ESPTIPENTPRV { get; set; }
        public string DI1ENTPRV { get; set; }
        public string DI2ENTPRV { get; set; }
        public string CIUENTPRV { get; set; }
        public string PAIENTPRV { get; set; }
        public string TELENTPRV { get; set; }
        public string FAXENTPRV { get; set; }
        public string EMAENTPRV { get; set; }
    }
}
