/*
 * Encrypts and decrypts WCF message buffers with XML Encryption on the server side. DecryptBuffer
 * parses incoming bytes with external resolution disabled. Decrypt then unwraps the AES session
 * key with the shared RSA provider, stores it in Cryptographer.AesKeys under the EncryptedData Id,
 * and bans the key's hash for ten minutes. EncryptBuffer and Encrypt take that stored key back out
 * by the response's sessionKeyId and encrypt the reply with it, so each stored key serves one
 * response. A static timer purges expired bans every minute.
 */
namespace GDESPACHO.Servidor
{
    using ALungu.Security.Cryptography;
    using GDESPACHO.Common;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel.Channels;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.Xml;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Xml;
    using System.Timers;
    using System.Security;

    public class ServerCryptographer : Cryptographer
    {
        public static int AesBannedKeysExpiresTimeSpan;

        /// <summary>
        /// The interval is 60000 ms, one minute between purges; it is read only in the static
        /// constructor, so changing it later does not change the timer.
        /// </summary>
        public static int AesBannedKeysCheckExpiresTimeSpan = 60000;

        /// <summary>
        /// Maps the SHA-256 hash of an AES key to the time its ban ends.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> AesBannedKeys { get; set; }

        private static Timer timer = new Timer();
        /// <summary>
        /// Runs once, before the type is first used, so the purge timer is running before any
        /// Decrypt call.
        /// </summary>
        static ServerCryptographer()
        {
            AesBannedKeys = new ConcurrentDictionary<string, DateTime>();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Interval = AesBannedKeysCheckExpiresTimeSpan;
            timer.Start();
        }

        /// <summary>
        /// Fires on a thread-pool thread, alongside Decrypt calls; expired keys are copied out with
        /// ToArray before removal, and a key removed meanwhile just makes TryRemove return false.
        /// </summary>
        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var ks = AesBannedKeys.Where(a => a.Value < DateTime.Now).Select(s => s.Key).ToArray();

            foreach (var k in ks)
            {
                DateTime dateTime;
                AesBannedKeys.TryRemove(k, out dateTime);
            }
        }
        public static void Decrypt(XmlDocument xmlDoc)
        {
            if (xmlDoc == null)
                throw new ArgumentNullException("xmlDoc");

            XmlNodeList encryptedDataList = xmlDoc.GetElementsByTagName("EncryptedData");

            // A document with no EncryptedData is left unchanged, so plaintext messages pass
            // through; only the first EncryptedData element is handled.
            if (encryptedDataList.Count == 0)
                return;

            EncryptedXml encryptedXml = new EncryptedXml(xmlDoc);

            // Registers the RSA provider under the name "AES", so an EncryptedKey with that key
            // name can be unwrapped with the server's private key.
            encryptedXml.AddKeyNameMapping(EncryptionType.AES.ToString(), RsaServiceProvider);

            EncryptedData encryptedData = new EncryptedData();

            XmlElement encryptedDataElement = (XmlElement)encryptedDataList[0];

            encryptedData.LoadXml(encryptedDataElement);

            SymmetricAlgorithm symmetricAlgorithm = encryptedXml.GetDecryptionKey(encryptedData, encryptedData.EncryptionMethod.KeyAlgorithm);

            // The add itself is the check, so two requests with the same id on two threads cannot both pass
            if (!AesKeys.TryAdd(encryptedData.Id, symmetricAlgorithm.Key))
            {
                throw new SecurityException("ReplayAttack");
            }

            var hashKey = CryptoHelper.ComputeHash(symmetricAlgorithm.Key, HashType.SHA256);

            // The ban lasts 600000 ms, ten minutes, so the same key bytes are refused even under a
            // new Id; since the timer only purges once a minute, a ban can actually last up to
            // about eleven minutes.
            if (!AesBannedKeys.TryAdd(hashKey, DateTime.Now.AddMilliseconds(600000)))
            {
                throw new SecurityException("CheckAttempts");
            }

            // Replaces the EncryptedData element in place with the decrypted content.
            encryptedXml.DecryptDocument();

        }

        public static void Encrypt(XmlDocument xmlDoc, string elementToEncrypt)
        {
            if (xmlDoc == null)
                throw new ArgumentNullException("xmlDoc");

            XmlNodeList nodeList = xmlDoc.GetElementsByTagName(elementToEncrypt);

            if (nodeList.Count == 0)
                return;

            AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider();

            // Reads the first sessionKeyId element; if there is none, an empty string is used as
            // the id.
            var key = xmlDoc.GetElementsByTagName("sessionKeyId")[0];
            
            var keyId = "";
            
            if (key != null)
            {
                keyId = key.InnerText;
            }

            byte[] keyValue;
            
            // Removing the key means a second response with the same id finds nothing; if no key
            // is stored, keyValue stays null.
            Cryptographer.AesKeys.TryRemove(keyId, out keyValue);

            aesCryptoServiceProvider.Key = keyValue;

            XmlElement elementToEncryptData = (XmlElement)nodeList[0];

            EncryptedXml encryptedXml = new EncryptedXml();

            // The false argument encrypts the whole element rather than only its content, which
            // matches the Element type set below.
            byte[] encryptedElement = encryptedXml.EncryptData(elementToEncryptData, aesCryptoServiceProvider, false);

            EncryptedData encryptedData = new EncryptedData();

            encryptedData.Type = "http://www.w3.org/2001/04/xmlenc#Element";

            encryptedData.EncryptionMethod = new EncryptionMethod("http://www.w3.org/2001/04/xmlenc#aes256-cbc");

            encryptedData.CipherData.CipherValue = encryptedElement;

            // Sends back the session key id so the receiver can pick the matching key.
            encryptedData.Id = keyId;

            EncryptedXml.ReplaceElement(elementToEncryptData, encryptedData, false);
            aesCryptoServiceProvider.Dispose();
        }

        public static ArraySegment<byte> EncryptBuffer(ArraySegment<byte> buffer, BufferManager bufferManager, int messageOffset, string elementToEncrypt = "s:Envelope")
        {
            XmlDocument messageXmlDocuent = new XmlDocument();
            messageXmlDocuent.XmlResolver = null;

            using (MemoryStream memoryStream = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
            {
                messageXmlDocuent.Load(memoryStream);
            }

            Encrypt(messageXmlDocuent, elementToEncrypt);
            var encryptedMessageBuffer = Encoding.UTF8.GetBytes(messageXmlDocuent.OuterXml);

            // The first messageOffset bytes of the new buffer are left for the caller, and the
            // encrypted XML is written after them.
            var b = bufferManager.TakeBuffer(messageOffset + encryptedMessageBuffer.Length);

            Array.Copy(encryptedMessageBuffer, 0, b, messageOffset, encryptedMessageBuffer.Length);

            // The incoming buffer goes back to the pool, so the caller must not touch the original
            // segment after this call.
            bufferManager.ReturnBuffer(buffer.Array);

            return new ArraySegment<byte>(b, messageOffset, encryptedMessageBuffer.Length);
        }

        public static ArraySegment<byte> DecryptBuffer(ArraySegment<byte> buffer, BufferManager bufferManager)
        {
            XmlDocument messageXmlDocuent = new XmlDocument();
            messageXmlDocuent.XmlResolver = null;

            using (MemoryStream memoryStream = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
            {
                messageXmlDocuent.Load(memoryStream);
            }

            Decrypt(messageXmlDocuent);
            var decryptedMessageBuffer = Encoding.UTF8.GetBytes(messageXmlDocuent.OuterXml);

            // TakeBuffer may return a larger array, so the returned segment's count, not the array
            // length, marks the message.
            var b = bufferManager.TakeBuffer(decryptedMessageBuffer.Length);

            Array.Copy(decryptedMessageBuffer, 0, b, 0, decryptedMessageBuffer.Length);

            bufferManager.ReturnBuffer(buffer.Array);

            return new ArraySegment<byte>(b, 0, decryptedMessageBuffer.Length);
        }
    }
}
