/*
 * Data class for a DUI importer, returned by BuscarImportador; all six fields, NITENTIMP to
 * IDEENTIMP, are strings.
 */
namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Importador de la DUI
    /// </summary>
    public class tblimpdui
    {
        public string NITENTIMP { get; set; }
        public string NOMENTIMP { get; set; }
        public string DI1ENTIMP { get; set; }
        public string DI2ENTIMP { get; set; }
        public string CIUENTIMP { get; set; }
        public string IDEENTIMP { get; set; }
    }
}
