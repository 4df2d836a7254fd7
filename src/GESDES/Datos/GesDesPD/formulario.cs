/*
 * Data class for a form: its id, reference, date, importer and supplier, and the attached
 * documents, each held whole as a byte array.
 */
using System;

namespace GESDES.Datos.GesDesPD
{
    /// <summary>
    /// Formulario con sus documentos
    /// </summary>
    public class formulario
    {
        public int id { get; set; }
        public string referencia { get; set; }
        public DateTime fecha { get; set; }
        public string importador { get; set; }
        public string proveedor { get; set; }
        public byte[] dav { get; set; }
        public byte[] fdm { get; set; }
        public byte[] dui { get; set; }
        public byte[] docs { get; set; }
        public byte[] sicoin { get; set; }
        public byte[] docssicoin { get; set; }
    }
}
