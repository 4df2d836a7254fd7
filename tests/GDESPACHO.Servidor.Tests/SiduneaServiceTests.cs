/*
 * Runs the Sidunea contract against the SIDUNEAServer database, with a new client for every call
 * through Service. Before each check, Rows replaces a table's contents with known rows, so results
 * can be compared exactly. The tests cover the clients held in the server's memory and tariff
 * items found by code or description. They also cover port, location and document lookups, the
 * importer found by document number, the rule lists, and how the exchange rate depends on the
 * date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GDESPACHO.Common;
using GESDES.Datos.SiduneaPD;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>The Sidunea service through a net.tcp client, against SiduneaServer as the window starts it.</summary>
    public class SiduneaServiceTests
    {
        public SiduneaServiceTests(ServerWindow window)
        {
        }

        /// <summary>A new channel for each call: Mono's streamed tcp channel carries one call.</summary>
        static ISiduneaService Service
        {
            get { return ServerWindow.Sidunea(); }
        }

        static void Rows(string table, string columns, params object[][] rows)
        {
            Db.Scalar("SIDUNEAServer", "DELETE FROM " + table);
            string values = string.Join(", ", columns.Split(',').Select((c, i) => "@p" + i));
            foreach (object[] row in rows)
                Db.Scalar("SIDUNEAServer", "INSERT INTO " + table + " (" + columns + ") VALUES (" + values + ")", row);
        }

        [Fact]
        public void ClientsAreNumberedModifiedAndRemovedInMemory()
        {
            // Clients live in the server's memory, numbered from 1 in insert order. The expected
            // ids 1 and 2 hold only while no other client has been added to that server.
            Service.InsertarCliente(new Cliente { Nombre = "Ana" });
            Service.InsertarCliente(new Cliente { Nombre = "Luis" });
            Assert.Equal(new[] { 1, 2 }, Service.ObtenerClientes().Select(c => c.IdCliente));

            Service.ModificarCliente(new Cliente { IdCliente = 2, Nombre = "Luisa", FechaNacimiento = new DateTime(1990, 5, 4) });
            Cliente luisa = Service.ObtenerClientes().Single(c => c.IdCliente == 2);
            Assert.Equal("Luisa", luisa.Nombre);
            Assert.Equal(new DateTime(1990, 5, 4), luisa.FechaNacimiento);

            Service.EliminarCliente(1);
            // Removing an id that does not exist raises no error and changes nothing.
            Service.EliminarCliente(99);
            Assert.Equal(new[] { 2 }, Service.ObtenerClientes().Select(c => c.IdCliente));
        }

        [Fact]
        public void TariffItemsAreVerifiedAndFoundByCodeAndDescription()
        {
            // A code has three parts (COD, CO2, CO3), written 1234.56.78. The last row has a null
            // rate, to test what comes back for a missing rate.
            Rows("tblentara", "COD_POSARA,CO2_POSARA,CO3_POSARA,DES_POSARA,I01_POSARA",
                new object[] { "1234", "56", "78", "Cafe tostado", 12.5 },
                new object[] { "1234", "56", "79", "Cafe verde", 5.0 },
                new object[] { "4321", "00", "00", "Te negro", 10.0 },
                new object[] { "4321", "00", "01", "Te verde", DBNull.Value });

            // Each key's value is replaced by the item's description: a known code gets its
            // description, and an unknown one gets "", even where "x" was sent.
            Dictionary<string, string> verificadas = Service.VerificarPartidas(new Dictionary<string, string> { { "1234.56.78", "" }, { "9999.99.99", "x" } });
            Assert.Equal("Cafe tostado", verificadas["1234.56.78"]);
            Assert.Equal("", verificadas["9999.99.99"]);

            // The first part alone finds every item under it, in the order of their third part,
            // with their rates.
            List<tblentara> porCodigo = Service.BuscarPartida("1234");
            Assert.Equal(new[] { "Cafe tostado", "Cafe verde" }, porCodigo.Select(p => p.DESPOSARA));
            Assert.Equal(new[] { 12.5, 5.0 }, porCodigo.Select(p => p.I01POSARA));
            // A full code with its separators finds its item; a code cut short in its third part, the items of its first two
            Assert.Equal(new[] { "Cafe tostado" }, Service.BuscarPartida("1234.56.78").Select(p => p.DESPOSARA));
            Assert.Equal(new[] { "Cafe tostado", "Cafe verde" }, Service.BuscarPartida("1234.56.7").Select(p => p.DESPOSARA));
            // A description search returns the item with that description; its third code part is
            // checked.
            Assert.Equal(new[] { "79" }, Service.BuscarDescPartida("Cafe verde").Select(p => p.CO3POSARA));
            // An item with no rate is found with a rate of 0
            Assert.Equal(new[] { 10.0, 0.0 }, Service.BuscarPartida("4321").Select(p => p.I01POSARA));
            Assert.Equal(new[] { 10.0, 0.0 }, Service.BuscarDescPartida("Te ").Select(p => p.I01POSARA));
        }

        [Fact]
        public void PortsLocationsAndDocumentsAreCheckedAndFound()
        {
            Rows("tblptopai", "CVEPTOPAI,DESPTOPAI", new object[] { "CLARI", "Arica" }, new object[] { "PEMLL", "Matarani" });
            Rows("tbllocmer", "CVELOCMER,DESLOCMER", new object[] { "AA001", "Deposito aduanero" }, new object[] { "ZF100", "Zona franca" });
            Rows("tblentdoc", "CVEENTDOC,DESENTDOC", new object[] { "FAC", "Factura comercial" }, new object[] { "BL", "Conocimiento de embarque" });

            // The key is matched after trimming the spaces around it.
            Assert.True(Service.ExistePuerto("  CLARI "));
            Assert.False(Service.ExistePuerto("XXXXX"));
            // An error in the call answers false at once: no box waits on the server
            Assert.False(Service.ExistePuerto(null));
            Assert.True(Service.ExisteLocMercancia(" ZF100 "));
            Assert.False(Service.ExisteLocMercancia("ZF999"));

            // Of the two ports, only Arica comes back for "ARI".
            Assert.Equal(new[] { "Arica" }, Service.BuscarPuerto("ARI").Select(p => p.DESPTOPAI));
            // The flag changes the search: false returns only the location whose key starts with
            // ZF, and true returns both locations, though neither description contains ZF.
            Assert.Equal(new[] { "ZF100" }, Service.BuscarLocMercancia("ZF", false).Select(l => l.CVELOCMER));
            Assert.Equal(new[] { "Deposito aduanero", "Zona franca" }, Service.BuscarLocMercancia("ZF", true).Select(l => l.DESLOCMER));
            // "FA" matches FAC and not BL.
            Assert.Equal(new[] { "Factura comercial" }, Service.BuscarDocumento("FA").Select(d => d.DESENTDOC));
        }

        [Fact]
        public void AnImporterIsFoundByItsDocumentNumber()
        {
            // The row is found by QRY_ENTIMP, and the returned entity names its fields without the
            // underscores (NOM_ENTIMP is read as NOMENTIMP).
            Rows("tblimpdui", "QRY_ENTIMP,ZON_ENTIMP,NOM_ENTIMP,DI1_ENTIMP,DI2_ENTIMP,CIU_ENTIMP,IDE_ENTIMP",
                new object[] { "1020304", "Z1", "Importadora Andina", "Calle 1", "Piso 2", "La Paz", "NIT" });

            tblimpdui importador = Service.BuscarImportador("1020304");
            Assert.Equal("Importadora Andina", importador.NOMENTIMP);
            Assert.Equal("La Paz", importador.CIUENTIMP);
            Assert.Equal("NIT", importador.IDEENTIMP);
            // An unknown number gives null, not an exception.
            Assert.Null(Service.BuscarImportador("000"));
        }

        [Fact]
        public void RulesAreListedInIdOrder()
        {
            // The rows are inserted out of id order, so the result shows that the service sorts
            // them.
            Rows("tblentrcrea", "idRegla,Regla", new object[] { 2, "segunda" }, new object[] { 1, "primera" });
            Rows("tblentrclas", "idRegla,Regla", new object[] { 20, "reexportar" }, new object[] { 10, "reimportar" });

            Assert.Equal(new[] { "primera", "segunda" }, Service.ObtenerReglasSidunea().Select(r => r.Regla));
            // The ids of the second list come back as text.
            Assert.Equal(new[] { "10", "20" }, Service.ObtenerReglasRegExt().Select(r => r.IdRegla));
        }

        [Fact]
        public void TheExchangeRateIsTheInterbankOneFromTheFileDateAndTheYearlyOneBefore()
        {
            // One comparison row holds the file date (FECHA_IMP), a yearly range as dd/MM/yyyy
            // text in FECHA_1 and FECHA_2, its yearly rate VALOR_2, and TASA_VALIDA set to "SI".
            // The interbank table has two values.
            Rows("comparacioncambiaria", "FECHA_IMP,FECHA_1,FECHA_2,VALOR_2,TASA_VALIDA",
                new object[] { new DateTime(2026, 1, 1), "01/01/2025", "31/12/2025", 6.86, "SI" });
            Rows("tasaInterbancaria", "VALOR", new object[] { 6.96 }, new object[] { 6.97 });

            // A date on the file date or later gets 6.97, one of the two interbank values. A date
            // inside the yearly range, before the file date, gets the yearly 6.86.
            Assert.Equal(6.97, Service.TasaCambio(new DateTime(2026, 1, 1)));
            Assert.Equal(6.97, Service.TasaCambio(new DateTime(2026, 6, 30)));
            Assert.Equal(6.86, Service.TasaCambio(new DateTime(2025, 6, 15)));
        }
    }
}
