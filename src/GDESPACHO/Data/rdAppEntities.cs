namespace GDESPACHO.Data
{
    /// <summary>
    /// Contexto de datos de la aplicación
    /// </summary>
    public class rdAppEntities
    {
    }

    /// <summary>
    /// Contexto de datos de los servicios
    /// </summary>
    public class rdServiciosEntities
    {
    }

    /// <summary>
    /// Segundo contexto de datos de los servicios
    /// </summary>
    public class rdServiciosEntities1
    {
    }
}
