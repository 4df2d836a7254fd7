namespace GESDES.Datos.SiduneaPD
{
    /// <summary>
    /// Regla de reconocimiento de Sidunea
    /// </summary>
    public class ReglaSidunea
    {
        public string IdRegla { get; set; }
        public string Regla { get; set; }
    }
}
