using System.Threading;

namespace GDESPACHO.Servidor
{
    /// <summary>
    /// Semáforo de los inicios de sesión: la salida de la aplicación lo toma antes de cerrar
    /// </summary>
    static class SemaforoLogin
    {
        static readonly SemaphoreSlim semaforo = new SemaphoreSlim(1, 1);

        public static void Wait()
        {
            semaforo.Wait();
        }
    }
}
