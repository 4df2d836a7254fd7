/*
 * Base for message encoders that wrap another encoder and add GZip compression to its buffers.
 * ContentType, MediaType and MessageVersion all come from the inner encoder, so the channel stack
 * sees the wrapper with the inner encoder's values. The two static helpers each read the whole
 * input segment and build the new bytes in a MemoryStream. They copy the result into a buffer
 * taken from the given BufferManager and return the input array to that same manager, so a caller
 * must not use the input array after either call.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.ServiceModel.Channels;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Base de los codificadores que comprimen y cifran los mensajes del codificador interno
    /// </summary>
    public abstract class CommonMessageEncoder : MessageEncoder
    {
        protected MessageEncoder innerEncoder;

        /// <summary>
        /// Null is rejected here so that every pass-through property can use innerEncoder without
        /// its own check.
        /// </summary>
        protected CommonMessageEncoder(MessageEncoder messageEncoder)
        {
            if (messageEncoder == null)
                throw new ArgumentNullException("messageEncoder");
            innerEncoder = messageEncoder;
        }

        /// <summary>
        /// Mayor que 0: los mensajes van comprimidos con GZip
        /// </summary>
        public int ContentCompression { get; set; }

        public ContentEncryptionType ContentEncryption { get; set; }

        public override string ContentType
        {
            get { return innerEncoder.ContentType; }
        }

        public override string MediaType
        {
            get { return innerEncoder.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return innerEncoder.MessageVersion; }
        }

        /// <summary>
        /// The result starts at messageOffset so the transport can write its framing into the bytes
        /// before it: with offset 8 and 120 compressed bytes, a buffer of at least 128 bytes is
        /// taken and the segment returned is (b, 8, 120).
        /// </summary>
        public static ArraySegment<byte> CompressBuffer(ArraySegment<byte> buffer, BufferManager bufferManager, int messageOffset)
        {
            byte[] compressed;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The GZip stream is disposed before ToArray because disposing it writes its final
                // bytes; leaveOpen is true so that disposing it does not also close memoryStream.
                using (GZipStream gzip = new GZipStream(memoryStream, CompressionMode.Compress, true))
                {
                    gzip.Write(buffer.Array, buffer.Offset, buffer.Count);
                }
                compressed = memoryStream.ToArray();
            }

            byte[] b = bufferManager.TakeBuffer(messageOffset + compressed.Length);
            Array.Copy(compressed, 0, b, messageOffset, compressed.Length);
            bufferManager.ReturnBuffer(buffer.Array);
            return new ArraySegment<byte>(b, messageOffset, compressed.Length);
        }

        /// <summary>
        /// Unlike CompressBuffer, the output always starts at offset 0 and only the decompressed
        /// length is taken from the manager.
        /// </summary>
        public static ArraySegment<byte> DecompressBuffer(ArraySegment<byte> buffer, BufferManager bufferManager)
        {
            byte[] decompressed;
            using (GZipStream gzip = new GZipStream(new MemoryStream(buffer.Array, buffer.Offset, buffer.Count), CompressionMode.Decompress))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                gzip.CopyTo(memoryStream);
                decompressed = memoryStream.ToArray();
            }

            byte[] b = bufferManager.TakeBuffer(decompressed.Length);
            Array.Copy(decompressed, 0, b, 0, decompressed.Length);
            bufferManager.ReturnBuffer(buffer.Array);
            return new ArraySegment<byte>(b, 0, decompressed.Length);
        }
    }
}
