/*
 * Acts as the binding element that builds the server encoder factory around an inner encoding
 * element. It pushes the compression and encryption settings onto the encoder that the factory
 * creates, and keeps all three content settings when WCF clones it.
 */
using System.ServiceModel.Channels;
using GDESPACHO.Common;

namespace GDESPACHO.Servidor
{
    public class ServerMessageEncodingBindingElement : CommonMessageEncodingBindingElement
    {
       


        /// <summary>
        /// Initializes a new instance of the ServerMessageEncodingBindingElement class.
        /// </summary>
        public ServerMessageEncodingBindingElement()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ServerMessageEncodingBindingElement that wraps
        /// the given inner message encoding binding element.
        /// </summary>
        /// <param name="messageEncoderBindingElement"></param>
        public ServerMessageEncodingBindingElement(MessageEncodingBindingElement messageEncoderBindingElement)
            : base(messageEncoderBindingElement)
        {
        }


        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {

            ServerMessageEncoderFactory factory = new ServerMessageEncoderFactory(this.innerBindingElement.CreateMessageEncoderFactory());
            // This cast always succeeds because ServerMessageEncoderFactory always builds a
            // ServerMessageEncoder. The settings stick because the factory returns that same
            // instance.
            ServerMessageEncoder encoder = factory.Encoder as ServerMessageEncoder;
            encoder.ContentCompression = ContentCompression;

            encoder.ContentEncryption = ContentEncryption;

            return factory;
        }

        public override BindingElement Clone()
        {
            // Each setting must be copied explicitly here, or the clone WCF uses when building
            // channels would lose it.
            var clone = new ServerMessageEncodingBindingElement(this.innerBindingElement);
            clone.ContentCompression = ContentCompression;
            clone.ContentEncryption = ContentEncryption;
            clone.ContentEncoding = ContentEncoding;


            return clone;
        }

    }
}
