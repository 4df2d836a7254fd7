namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Localización de la mercancía
    /// </summary>
    public class tbllocmer
    {
        public string CVELOCMER { get; set; }
        public string DESLOCMER { get; set; }
    }
}
