/*
 * Exercises the GESDES contract end to end through a client taken from ServerWindow. It covers the
 * sign-on handshake and the table update dates kept in ultact. It also runs insert, list, modify
 * and delete cycles for importers, suppliers, forms and declarants. Each test makes its own keys
 * and names with Unique, so rows left from earlier runs in the shared database do not match its
 * lookups. Where the service's own answers are not enough, Db.Scalar reads or prepares the DBVIGEO
 * tables directly.
 */
using System;
using System.Linq;
using GDESPACHO.Common;
using GESDES.Datos.GesDesPD;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>The GESDES service through a net.tcp client, hosted as the window hosts it.</summary>
    public class GesDesServiceTests
    {
        /// <summary>
        /// One client per test instance, and xUnit makes a new instance for every test, so no test
        /// reuses another's channel.
        /// </summary>
        readonly IGESDESService service;

        public GesDesServiceTests(ServerWindow window)
        {
            service = ServerWindow.GesDes();
        }

        static string Unique(string prefix)
        {
            // Appends the first 8 of the 32 hex digits of a new Guid in N format (no hyphens), so
            // Unique("I") gives "I" plus 8 characters, 9 in all. Names and keys then differ from
            // run to run.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void SignOnGivesTheServerDataAndRefusesAWrongPassword()
        {
            // Solicitud 0 asks only for the server's identity: the reply carries the DatosServidor
            // values, and ClieAcceso comes back false even though the request sent true.
            DataContractConexion registro = service.DatosServidor(new DataContractConexion { Solicitud = 0, ClieAcceso = true });
            Assert.Equal(DatosServidor.ServID, registro.ServID);
            Assert.Equal(DatosServidor.ServSoftware, registro.ServSoftware);
            Assert.Equal(DatosServidor.ServSoftVersion, registro.ServSoftVersion);
            Assert.Equal(DatosServidor.ServAcceso, registro.ClieAutorizacion);
            Assert.False(registro.ClieAcceso);

            // Solicitud 1 is a logon attempt; with a wrong password the reply denies access and
            // carries no Resultado at all.
            DataContractConexion logon = service.DatosServidor(new DataContractConexion
            {
                Solicitud = 1, ClieNroSerie = "CLIENTE-1", ClieSoftware = "GDESPACHO", ClieSoftVersion = "1", CliePassword = "incorrecta"
            });
            Assert.False(logon.ClieAcceso);
            Assert.Null(logon.Resultado);
        }

        [Fact]
        public void TableDatesAreWrittenOnFirstUseAndComparedWithTheStoredOne()
        {
            // Deleting the importer table's row first makes the next call meet the first-use case,
            // with nothing stored.
            Db.Scalar("DBVIGEO", "DELETE FROM ultact WHERE tabla = @p0", Properties.Resources.tabla_importador);
            // With no stored date, actuaTabla answers true even for DateTime.MinValue and writes
            // the current time into ultact, which the next query reads back.
            Assert.True(service.actuaTabla(DateTime.MinValue, Properties.Resources.tabla_importador));
            var stored = (DateTime)Db.Scalar("DBVIGEO", "SELECT valor FROM ultact WHERE tabla = @p0", Properties.Resources.tabla_importador);
            // A ten-minute window around now leaves room for delay and clock differences between
            // the test and the database.
            Assert.InRange(stored, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));

            // The client's date is compared with the stored one: one day older needs an update
            // (true), one day newer needs none (false).
            Assert.True(service.actuaTabla(stored.AddDays(-1), Properties.Resources.tabla_importador));
            Assert.False(service.actuaTabla(stored.AddDays(1), Properties.Resources.tabla_importador));

            // Each of the four tables must already have a row in ultact, since unboxing a null
            // Scalar result to DateTime throws before the comparison.
            foreach (string tabla in new[] { Properties.Resources.tabla_importador, Properties.Resources.tabla_proveedor, Properties.Resources.tabla_formulario, Properties.Resources.tabla_declarante })
                Assert.Equal((DateTime)Db.Scalar("DBVIGEO", "SELECT valor FROM ultact WHERE tabla = @p0", tabla), service.fechaActualizacion(tabla));
        }

        [Fact]
        public void ImportersAreInsertedOnceListedModifiedAndDeleted()
        {
            string clave = Unique("I");
            Assert.True(service.InsertarImportador(new tblentimp { CVEENTIMP = clave, NOMENTIMP = "Importadora Andina" }));
            // A second insert with the same caller-chosen key is refused with false, and the
            // listing below shows the first name kept.
            Assert.False(service.InsertarImportador(new tblentimp { CVEENTIMP = clave, NOMENTIMP = "Otra" }));
            Assert.Equal("Importadora Andina", service.ObtenerImportadores().Single(i => i.CVEENTIMP == clave).NOMENTIMP);

            // Modifying by key also sets CIUENTIMP, a field not given at insert.
            Assert.True(service.ModificarImportador(new tblentimp { CVEENTIMP = clave, NOMENTIMP = "Importadora del Sur", CIUENTIMP = "La Paz" }));
            tblentimp modificado = service.ObtenerImportadores().Single(i => i.CVEENTIMP == clave);
            Assert.Equal("Importadora del Sur", modificado.NOMENTIMP);
            Assert.Equal("La Paz", modificado.CIUENTIMP);

            Assert.True(service.EliminarImportador(clave));
            Assert.DoesNotContain(service.ObtenerImportadores(), i => i.CVEENTIMP == clave);
            // Querying tblentimp directly confirms that the row is gone from the table and not
            // only missing from the listing; Scalar gives null when no row matches.
            Assert.Null(Db.Scalar("DBVIGEO", "SELECT CVEENTIMP FROM tblentimp WHERE CVEENTIMP = @p0", clave));
        }

        [Fact]
        public void SuppliersAreInsertedWithANewIdListedModifiedAndDeleted()
        {
            // Unlike importers, suppliers get their key from the service: InsertarProveedor
            // returns the new id, which must be positive.
            long id = service.InsertarProveedor(new tblentprv { NOMENTPRV = "Proveedor Uno" });
            Assert.True(id > 0);
            Assert.Equal("Proveedor Uno", service.ObtenerProveedores().Single(p => p.CVEENTPRV == id).NOMENTPRV);

            // CVEENTPRV is an int while the returned id is a long, so the id must fit in an int
            // for these casts.
            Assert.True(service.ModificarProveedor(new tblentprv { CVEENTPRV = (int)id, NOMENTPRV = "Proveedor Dos" }));
            Assert.Equal("Proveedor Dos", service.ObtenerProveedores().Single(p => p.CVEENTPRV == id).NOMENTPRV);

            Assert.True(service.EliminarProveedor((int)id));
            Assert.DoesNotContain(service.ObtenerProveedores(), p => p.CVEENTPRV == id);
        }

        [Fact]
        public void FormsKeepTheirDocumentsAreFoundByReferenceImporterAndSupplierAndAreModifiedAndDeleted()
        {
            // A fresh importer and supplier with unique names ensure that the name searches below
            // match this form only.
            string importador = Unique("I");
            string nombreImportador = Unique("Importador ");
            string nombreProveedor = Unique("Proveedor ");
            Assert.True(service.InsertarImportador(new tblentimp { CVEENTIMP = importador, NOMENTIMP = nombreImportador }));
            long proveedor = service.InsertarProveedor(new tblentprv { NOMENTPRV = nombreProveedor });
            string referencia = Unique("REF-");
            // The value 250, above 127, checks that the bytes come back unchanged in the round
            // trip.
            byte[] dav = { 1, 2, 3, 250 };

            // The supplier is stored on the form as the text of its numeric key.
            long id = service.InsertarFormulario(new formulario
            {
                referencia = referencia, fecha = new DateTime(2026, 3, 1), importador = importador, proveedor = proveedor.ToString(), dav = dav
            });
            Assert.True(id > 0);
            formulario documentos = service.RecuperarFormulario((int)id);
            Assert.Equal(dav, documentos.dav);
            // fdm was never set, so it comes back null and not as an empty array.
            Assert.Null(documentos.fdm);

            // The second argument of BuscarFormulario picks the field to search: 0 the reference,
            // 1 the importer's name, 2 the supplier's name. The results carry those names in
            // importador and proveedor, not the keys.
            Assert.Equal(id, service.BuscarFormulario(referencia, 0).Single().id);
            Assert.Equal(nombreImportador, service.BuscarFormulario(nombreImportador, 1).Single().importador);
            Assert.Equal(nombreProveedor, service.BuscarFormulario(nombreProveedor, 2).Single().proveedor);

            byte[] docssicoin = { 9, 8, 7 };
            // The modification sends the whole row: a new reference and fecha, the same dav, and
            // docssicoin added.
            Assert.True(service.ModificarFormulario(new formulario { id = (int)id, referencia = referencia + "-B", fecha = new DateTime(2026, 3, 2), importador = importador, proveedor = proveedor.ToString(), dav = dav, docssicoin = docssicoin }));
            // Searching by the new reference finds the row and shows the new fecha.
            Assert.Equal(new DateTime(2026, 3, 2), service.BuscarFormulario(referencia + "-B", 0).Single().fecha);
            Assert.Equal(docssicoin, service.RecuperarFormulario((int)id).docssicoin);

            Assert.True(service.EliminarFormulario((int)id));
            // After deletion, both the search and RecuperarFormulario find nothing, and
            // RecuperarFormulario answers null rather than throwing.
            Assert.Empty(service.BuscarFormulario(referencia, 0));
            Assert.Null(service.RecuperarFormulario((int)id));
        }

        [Fact]
        public void DeclarantsAreInsertedListedModifiedAndDeletedAndTheOfficeNamesAreRead()
        {
            // Declarant ids are issued by the service, as supplier ids are.
            long id = service.InsertarDeclarante(new tblentdec { CVEENTIMP = "I1", NOMENTDEC = "Declarante Uno" });
            Assert.True(id > 0);
            Assert.Equal("Declarante Uno", service.ObtenerDeclarantes().Single(d => d.CVEENTDEC == id).NOMENTDEC);

            Assert.True(service.ModificarDeclarante(new tblentdec { CVEENTDEC = (int)id, NOMENTDEC = "Declarante Dos" }));
            Assert.Equal("Declarante Dos", service.ObtenerDeclarantes().Single(d => d.CVEENTDEC == id).NOMENTDEC);

            Assert.True(service.EliminarDeclarante((int)id));
            Assert.DoesNotContain(service.ObtenerDeclarantes(), d => d.CVEENTDEC == id);

            // GetDeclarante and GetDptoDestino read vblentdec and qbladuana. Emptying both tables
            // and adding one row to each makes that row's name the only possible answer.
            Db.Scalar("DBVIGEO", "DELETE FROM vblentdec");
            Db.Scalar("DBVIGEO", "DELETE FROM qbladuana");
            Db.Scalar("DBVIGEO", "INSERT INTO vblentdec (NOMENTDEC) VALUES (@p0)", "Agencia Despachante");
            Db.Scalar("DBVIGEO", "INSERT INTO qbladuana (NOMADU) VALUES (@p0)", "Aduana Interior La Paz");
            Assert.Equal("Agencia Despachante", service.GetDeclarante());
            Assert.Equal("Aduana Interior La Paz", service.GetDptoDestino());
        }

        [Fact]
        public void UnknownKeysAreNotModifiedAndExistingIdsAreNotInsertedAgain()
        {
            // Modifying a key that is not stored answers false rather than throwing. Unique("X")
            // and int.MaxValue are keys taken to be absent.
            Assert.False(service.ModificarImportador(new tblentimp { CVEENTIMP = Unique("X") }));
            Assert.False(service.ModificarProveedor(new tblentprv { CVEENTPRV = int.MaxValue }));
            Assert.False(service.ModificarFormulario(new formulario { id = int.MaxValue }));
            Assert.False(service.ModificarDeclarante(new tblentdec { CVEENTDEC = int.MaxValue }));

            long proveedor = service.InsertarProveedor(new tblentprv { NOMENTPRV = "Existente" });
            // An insert that names an id already stored gives 0 instead of a new id, so an id set
            // by the caller is honored and checked.
            Assert.Equal(0, service.InsertarProveedor(new tblentprv { CVEENTPRV = (int)proveedor, NOMENTPRV = "Repetido" }));
            long declarante = service.InsertarDeclarante(new tblentdec { NOMENTDEC = "Existente" });
            Assert.Equal(0, service.InsertarDeclarante(new tblentdec { CVEENTDEC = (int)declarante, NOMENTDEC = "Repetido" }));
        }
    }
}
