namespace GDESPACHO.Servidor.Properties
{
    using System.Drawing;

    /// <summary>
    /// Recursos del servidor: los nombres de las tablas (claves de la tabla ultact), los mensajes y
    /// las imágenes de estado de la ventana
    /// </summary>
    internal static class Resources
    {
        public const string tabla_importador = "tblentimp";
        public const string tabla_proveedor = "tblentprv";
        public const string tabla_formulario = "formulario";
        public const string tabla_declarante = "tblentdec";

        public const string errorgenerico = "Se ha producido un error: {0}";

        /// <summary>Imagen de error (en blanco)</summary>
        public static Bitmap Error_Ico_32
        {
            get { return new Bitmap(32, 32); }
        }

        /// <summary>Imagen de conectado (en blanco)</summary>
        public static Bitmap Sinc1_ico_16
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
