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
        static ISiduneaService service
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
            service.InsertarCliente(new Cliente { Nombre = "Ana" });
            service.InsertarCliente(new Cliente { Nombre = "Luis" });
            Assert.Equal(new[] { 1, 2 }, service.ObtenerClientes().Select(c => c.IdCliente));

            service.ModificarCliente(new Cliente { IdCliente = 2, Nombre = "Luisa", FechaNacimiento = new DateTime(1990, 5, 4) });
            Cliente luisa = service.ObtenerClientes().Single(c => c.IdCliente == 2);
            Assert.Equal("Luisa", luisa.Nombre);
            Assert.Equal(new DateTime(1990, 5, 4), luisa.FechaNacimiento);

            service.EliminarCliente(1);
            service.EliminarCliente(99);
            Assert.Equal(new[] { 2 }, service.ObtenerClientes().Select(c => c.IdCliente));
        }

        [Fact]
        public void TariffItemsAreVerifiedAndFoundByCodeAndDescription()
        {
            Rows("tblentara", "COD_POSARA,CO2_POSARA,CO3_POSARA,DES_POSARA,I01_POSARA",
                new object[] { "1234", "56", "78", "Cafe tostado", 12.5 },
                new object[] { "1234", "56", "79", "Cafe verde", 5.0 },
                new object[] { "4321", "00", "00", "Te negro", 10.0 });

            Dictionary<string, string> verificadas = service.VerificarPartidas(new Dictionary<string, string> { { "1234.56.78", "" }, { "9999.99.99", "x" } });
            Assert.Equal("Cafe tostado", verificadas["1234.56.78"]);
            Assert.Equal("", verificadas["9999.99.99"]);

            List<tblentara> porCodigo = service.BuscarPartida("1234");
            Assert.Equal(new[] { "Cafe tostado", "Cafe verde" }, porCodigo.Select(p => p.DESPOSARA));
            Assert.Equal(new[] { 12.5, 5.0 }, porCodigo.Select(p => p.I01POSARA));
            Assert.Equal(new[] { "79" }, service.BuscarDescPartida("verde").Select(p => p.CO3POSARA));
        }

        [Fact]
        public void PortsLocationsAndDocumentsAreCheckedAndFound()
        {
            Rows("tblptopai", "CVEPTOPAI,DESPTOPAI", new object[] { "CLARI", "Arica" }, new object[] { "PEMLL", "Matarani" });
            Rows("tbllocmer", "CVELOCMER,DESLOCMER", new object[] { "AA001", "Deposito aduanero" }, new object[] { "ZF100", "Zona franca" });
            Rows("tblentdoc", "CVEENTDOC,DESENTDOC", new object[] { "FAC", "Factura comercial" }, new object[] { "BL", "Conocimiento de embarque" });

            Assert.True(service.ExistePuerto("  CLARI "));
            Assert.False(service.ExistePuerto("XXXXX"));
            Assert.True(service.ExisteLocMercancia(" ZF100 "));
            Assert.False(service.ExisteLocMercancia("ZF999"));

            Assert.Equal(new[] { "Arica" }, service.BuscarPuerto("ARI").Select(p => p.DESPTOPAI));
            Assert.Equal(new[] { "ZF100" }, service.BuscarLocMercancia("ZF", false).Select(l => l.CVELOCMER));
            Assert.Equal(new[] { "Deposito aduanero", "Zona franca" }, service.BuscarLocMercancia("ZF", true).Select(l => l.DESLOCMER));
            Assert.Equal(new[] { "Factura comercial" }, service.BuscarDocumento("FA").Select(d => d.DESENTDOC));
        }

        [Fact]
        public void AnImporterIsFoundByItsDocumentNumber()
        {
            Rows("tblimpdui", "QRY_ENTIMP,ZON_ENTIMP,NOM_ENTIMP,DI1_ENTIMP,DI2_ENTIMP,CIU_ENTIMP,IDE_ENTIMP",
                new object[] { "1020304", "Z1", "Importadora Andina", "Calle 1", "Piso 2", "La Paz", "NIT" });

            tblimpdui importador = service.BuscarImportador("1020304");
            Assert.Equal("Importadora Andina", importador.NOMENTIMP);
            Assert.Equal("La Paz", importador.CIUENTIMP);
            Assert.Equal("NIT", importador.IDEENTIMP);
            Assert.Null(service.BuscarImportador("000"));
        }

        [Fact]
        public void RulesAreListedInIdOrder()
        {
            Rows("tblentrcrea", "idRegla,Regla", new object[] { 2, "segunda" }, new object[] { 1, "primera" });
            Rows("tblentrclas", "idRegla,Regla", new object[] { 20, "reexportar" }, new object[] { 10, "reimportar" });

            Assert.Equal(new[] { "primera", "segunda" }, service.ObtenerReglasSidunea().Select(r => r.Regla));
            Assert.Equal(new[] { "10", "20" }, service.ObtenerReglasRegExt().Select(r => r.IdRegla));
        }

        [Fact]
        public void TheExchangeRateIsTheInterbankOneFromTheFileDateAndTheYearlyOneBefore()
        {
            Rows("comparacioncambiaria", "FECHA_IMP,FECHA_1,FECHA_2,VALOR_2,TASA_VALIDA",
                new object[] { new DateTime(2026, 1, 1), "01/01/2025", "31/12/2025", 6.86, "SI" });
            Rows("tasaInterbancaria", "VALOR", new object[] { 6.96 }, new object[] { 6.97 });

            Assert.Equal(6.97, service.TasaCambio(new DateTime(2026, 1, 1)));
            Assert.Equal(6.97, service.TasaCambio(new DateTime(2026, 6, 30)));
            Assert.Equal(6.86, service.TasaCambio(new DateTime(2025, 6, 15)));
        }
    }
}
