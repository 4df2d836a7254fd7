/*
 * Tests ServerMessageEncodingBindingElement as App.config configures it. The tests cover a
 * compressed round trip, an encrypted and compressed request built as a client would build it
 * along with its encrypted reply, the timer that lifts session-key bans, and the offset kept by
 * ServerCryptographer.EncryptBuffer. Each test gets its element from Configured and uses the
 * instance's one BufferManager. Bytes read more than once are first copied with Copy, since the
 * shown helpers return their input array to the manager. Static state in ServerCryptographer and
 * Cryptographer is reached directly or by reflection and is shared by all tests.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Text;
using System.Threading;
using System.Xml;
using GDESPACHO.Common;
using Xunit;

namespace GDESPACHO.Servidor.Tests
{
    /// <summary>
    /// The server message encoding, built from the tcpServerEncoding binding of App.config, through
    /// the buffered calls that .NET's tcp transport makes (Mono's transports call the stream ones).
    /// </summary>
    public class EncodingTests
    {
        /// <summary>
        /// One pool of at most 1 &lt;&lt; 20 = 1048576 bytes in total, with buffers up to that
        /// size, matching the maximum message size passed to WriteMessage.
        /// </summary>
        readonly BufferManager buffers = BufferManager.CreateBufferManager(1 << 20, 1 << 20);

        static EncodingTests()
        {
            // .NET Framework's CryptoConfig names the XML Encryption algorithms; Mono's does not.
            CryptoConfig.AddAlgorithm(typeof(RijndaelManaged), EncryptedXml.XmlEncAES256Url);
        }

        /// <summary>
        /// Applies the whole tcpServerEncoding custom binding from App.config to a new
        /// CustomBinding and picks out its ServerMessageEncodingBindingElement, so each test starts
        /// from the configured values; Find gives null if the binding has no such element.
        /// </summary>
        static ServerMessageEncodingBindingElement Configured()
        {
            var bindings = (BindingsSection)ConfigurationManager.GetSection("system.serviceModel/bindings");
            var binding = new CustomBinding();
            bindings.CustomBinding.Bindings["tcpServerEncoding"].ApplyConfiguration(binding);
            return binding.Elements.Find<ServerMessageEncodingBindingElement>();
        }

        /// <summary>
        /// Copies the segment into a new array of exactly Count bytes at offset 0, so each read of
        /// the same bytes gets an array of its own.
        /// </summary>
        static ArraySegment<byte> Copy(ArraySegment<byte> buffer)
        {
            var copy = new byte[buffer.Count];
            Array.Copy(buffer.Array, buffer.Offset, copy, 0, buffer.Count);
            return new ArraySegment<byte>(copy);
        }

        [Fact]
        public void ACompressedMessageReadsBackTheSame()
        {
            ServerMessageEncodingBindingElement element = Configured();
            // Only encryption is switched off, so compression keeps its configured value.
            element.ContentEncryption = ContentEncryptionType.none;
            MessageEncoder encoder = element.CreateMessageEncoderFactory().Encoder;

            ArraySegment<byte> written = encoder.WriteMessage(Message.CreateMessage(encoder.MessageVersion, "urn:saludo", "hola"), 1 << 20, buffers, 0);
            // 0x1f 0x8b are the GZip magic bytes; with offset 0 they sit at written.Offset, which
            // shows the written message is compressed.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, new[] { written.Array[written.Offset], written.Array[written.Offset + 1] });

            Message read = encoder.ReadMessage(written, buffers, encoder.ContentType);
            Assert.Equal("urn:saludo", read.Headers.Action);
            Assert.Equal("hola", read.GetBody<string>());
        }

        [Fact]
        public void AnEncryptedRequestIsDecryptedOnceAndTheResponseIsEncryptedWithItsSessionKey()
        {
            ServerMessageEncodingBindingElement element = Configured();
            // These asserts pin the App.config values the rest of the test relies on: compression
            // 1 and TripleDES.
            Assert.Equal(1, element.ContentCompression);
            Assert.Equal(ContentEncryptionType.TripleDES, element.ContentEncryption);
            MessageEncoder encoder = element.CreateMessageEncoderFactory().Encoder;
            // A plain text encoder produces the SOAP envelope that the client side then encrypts.
            MessageEncoder plain = new TextMessageEncodingBindingElement().CreateMessageEncoderFactory().Encoder;

            // The client: the envelope encrypted with a new AES session key, wrapped with the
            // server's public key under the key name "AES", then compressed.
            string session = "sesion-" + Guid.NewGuid().ToString("N");
            // KeySize 256 matches the XmlEncAES256Url method declared on the encrypted data.
            var aes = new AesCryptoServiceProvider { KeySize = 256 };
            var request = new XmlDocument();
            ArraySegment<byte> text = plain.WriteMessage(Message.CreateMessage(plain.MessageVersion, "urn:consulta", "partida 1234"), 1 << 20, buffers);
            request.Load(new MemoryStream(text.Array, text.Offset, text.Count));
            var serverKey = new RSACryptoServiceProvider();
            // The server's RSA public key is taken from ServerInfoService, the same service a
            // client asks for it.
            serverKey.FromXmlString(new ServerInfoService().GetServerInfo().XmlKey);
            // false selects PKCS#1 v1.5 padding rather than OAEP, which is the padding the
            // XmlEncRSA15Url method declares.
            var sessionKey = new EncryptedKey { EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSA15Url), CipherData = new CipherData(EncryptedXml.EncryptKey(aes.Key, serverKey, false)) };
            sessionKey.KeyInfo.AddClause(new KeyInfoName("AES"));
            // The session name is the EncryptedData Id and later the response's sessionKeyId, so
            // the server must keep the unwrapped key under this name for the reply to be encrypted
            // with it.
            var data = new EncryptedData { Id = session, Type = EncryptedXml.XmlEncElementUrl, EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url) };
            data.KeyInfo.AddClause(new KeyInfoEncryptedKey(sessionKey));
            // false encrypts the whole Envelope element, and ReplaceElement then puts the
            // EncryptedData in its place, so the document root becomes EncryptedData.
            data.CipherData.CipherValue = new EncryptedXml().EncryptData(request.DocumentElement, aes, false);
            EncryptedXml.ReplaceElement(request.DocumentElement, data, false);
            // Compression is applied last, so the server must decompress before it can decrypt.
            ArraySegment<byte> sent = CommonMessageEncoder.CompressBuffer(new ArraySegment<byte>(Encoding.UTF8.GetBytes(request.OuterXml)), buffers, 0);

            Message read = encoder.ReadMessage(Copy(sent), buffers, encoder.ContentType);
            Assert.Equal("urn:consulta", read.Headers.Action);
            Assert.Equal("partida 1234", read.GetBody<string>());
            // Reading the same bytes a second time must throw a SecurityException whose message is
            // ReplayAttack, so a session Id is accepted only once.
            Assert.Equal("ReplayAttack", Assert.Throws<SecurityException>(() => encoder.ReadMessage(Copy(sent), buffers, encoder.ContentType)).Message);

            // The response names the session: it goes out encrypted with that session's key.
            var body = XmlReader.Create(new StringReader("<respuesta><sessionKeyId>" + session + "</sessionKeyId><tasa>6.96</tasa></respuesta>"));
            ArraySegment<byte> written = encoder.WriteMessage(Message.CreateMessage(encoder.MessageVersion, "urn:respuesta", body), 1 << 20, buffers, 0);
            // DecompressBuffer returns its input array to the manager, so it is given a copy and
            // written is left as it was.
            ArraySegment<byte> response = CommonMessageEncoder.DecompressBuffer(Copy(new ArraySegment<byte>(written.Array, written.Offset, written.Count)), buffers);
            var encrypted = new XmlDocument();
            encrypted.Load(new MemoryStream(response.Array, response.Offset, response.Count));
            // The whole reply, envelope included, must now be a single EncryptedData element, with
            // the value 6.96 nowhere in clear text.
            Assert.Equal("EncryptedData", encrypted.DocumentElement.LocalName);
            Assert.DoesNotContain("6.96", encrypted.OuterXml);

            var responseData = new EncryptedData();
            responseData.LoadXml(encrypted.DocumentElement);
            // Decrypting with the client's own AES key shows the reply was encrypted with the
            // session key sent in the request.
            string decrypted = Encoding.UTF8.GetString(new EncryptedXml().DecryptData(responseData, aes));
            Assert.Contains("<tasa>6.96</tasa>", decrypted);
            Assert.Contains("urn:respuesta", decrypted);
        }

        [Fact]
        public void TheCleanupTimerLiftsExpiredKeyBansAndKeepsTheOthers()
        {
            // AesBannedKeys and timer are private statics of ServerCryptographer; each entry maps
            // a key to the time its ban ends.
            var bans = (ConcurrentDictionary<string, DateTime>)typeof(ServerCryptographer).GetProperty("AesBannedKeys", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var timer = (System.Timers.Timer)typeof(ServerCryptographer).GetField("timer", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            string expired = Guid.NewGuid().ToString(), standing = Guid.NewGuid().ToString();
            // One ban ended a minute ago and one lasts ten more minutes; the timer must drop only
            // the first.
            bans[expired] = DateTime.Now.AddMinutes(-1);
            bans[standing] = DateTime.Now.AddMinutes(10);

            // The timer runs at its own interval; here it is made short enough to wait for
            double interval = timer.Interval;
            // At 50 ms the loop below waits at most 40 × 50 ms = 2 seconds for the expired ban to
            // go.
            timer.Interval = 50;
            try
            {
                for (int i = 0; i < 40 && bans.ContainsKey(expired); i++)
                    Thread.Sleep(50);
            }
            finally
            {
                // The interval is restored even when the wait fails, because the timer is static
                // and shared with every other test.
                timer.Interval = interval;
            }
            Assert.False(bans.ContainsKey(expired));
            Assert.True(bans.ContainsKey(standing));
        }

        [Fact]
        public void AnEncryptedBufferStartsAtTheTransportOffset()
        {
            string session = "sesion-" + Guid.NewGuid().ToString("N");
            // The key is stored in Cryptographer.AesKeys under the session name that the XML below
            // carries in sessionKeyId.
            Cryptographer.AesKeys[session] = new AesCryptoServiceProvider { KeySize = 256 }.Key;
            byte[] xml = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"urn:s\"><sessionKeyId>" + session + "</sessionKeyId></s:Envelope>");

            // The offset of 8 must be kept in the result so a transport has 8 bytes before the XML
            // for its framing.
            ArraySegment<byte> encrypted = ServerCryptographer.EncryptBuffer(new ArraySegment<byte>(xml), buffers, 8);
            Assert.Equal(8, encrypted.Offset);
            var document = new XmlDocument();
            document.Load(new MemoryStream(encrypted.Array, encrypted.Offset, encrypted.Count));
            Assert.Equal("EncryptedData", document.DocumentElement.LocalName);
        }
    }
}
