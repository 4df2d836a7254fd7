/*
 * Wraps an inner WCF encoder so that buffered messages are encrypted and then compressed on write,
 * and decompressed and then decrypted on read. The read order is the reverse of the write order,
 * so each step undoes the last one applied. ContentEncryption and ContentCompression come from the
 * base class and are set by the binding element when it builds the factory. Streamed reads and
 * writes are rejected.
 */
#region Using Directive

using System;
using System.Text;
using System.IO;
using System.ServiceModel.Channels;
using GDESPACHO.Common;

#endregion

namespace GDESPACHO.Servidor
{
    public class ServerMessageEncoder : CommonMessageEncoder
    {
        public ServerMessageEncoder(MessageEncoder messageEncoder) : base(messageEncoder)
        {
             
        }



        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            ArraySegment<byte> buffer = this.innerEncoder.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            // TripleDES uses the default EncryptBuffer overload, and RijndaelManaged passes its
            // enum name to choose the algorithm. Any other value leaves the buffer unencrypted.
            switch (this.ContentEncryption)
            {
                case ContentEncryptionType.TripleDES:
                    buffer = ServerCryptographer.EncryptBuffer(buffer, bufferManager, messageOffset);
                    break;
                case ContentEncryptionType.RijndaelManaged:
                    buffer = ServerCryptographer.EncryptBuffer(buffer, bufferManager, messageOffset, ContentEncryptionType.RijndaelManaged.ToString());
                    break;
            }

            // Compression runs after encryption, so the compressed bytes are what go on the wire.
            if (this.ContentCompression > 0)
                buffer = CommonMessageEncoder.CompressBuffer(buffer, bufferManager, messageOffset);
            return buffer;
        }



        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            // Decompression must come first because it was the last step applied on write.
            if (this.ContentCompression > 0)
                buffer = CommonMessageEncoder.DecompressBuffer(buffer, bufferManager);
            if (this.ContentEncryption > 0)
                buffer = ServerCryptographer.DecryptBuffer(buffer, bufferManager);
            Message message = this.innerEncoder.ReadMessage(buffer, bufferManager);
            // Records this encoder on the message so later channel stages see the encoder that
            // produced it.
            message.Properties.Encoder = this;
            return message;
        }

        /// <summary>
        /// Only buffered transfer is handled by this encoder.
        /// </summary>
        public override Message ReadMessage(System.IO.Stream stream, int maxSizeOfHeaders, string contentType)
        {
            throw new NotSupportedException();
        }

        public override void WriteMessage(Message message, System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }
    }


}
