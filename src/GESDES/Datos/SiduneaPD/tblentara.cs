/*
 * Data class for a tariff item: strings CODPOSARA, CO2POSARA, CO3POSARA and DESPOSARA, and a
 * double I01POSARA.
 */
namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Partida arancelaria
    /// </summary>
    public class tblentara
    {
        public string CODPOSARA { get; set; }
        public string CO2POSARA { get; set; }
        public string CO3POSARA { get; set; }
        public string DESPOSARA { get; set; }
        public double I01POSARA { get; set; }
    }
}
