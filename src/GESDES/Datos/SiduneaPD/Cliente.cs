/*
 * Data class for a Sidunea client: an int id, a name and a birth date.
 */
using System;

namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Cliente
    /// </summary>
    public class Cliente
    {
        public int IdCliente { get; set; }
        public string Nombre { get; set; }
        public DateTime FechaNacimiento { get; set; }
    }
}
