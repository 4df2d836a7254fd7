/*
 * Base binding element that holds an inner encoding element, text by default, together with the
 * compression, encryption and character-encoding settings that derived elements hand to their
 * encoders. MessageVersion is read from and written to the inner element. When a channel factory
 * or listener is built, the element adds itself to the binding parameters before building the rest
 * of the stack, so the transport below finds it as the message encoding to use.
 */
using System.ServiceModel.Channels;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Base de los elementos de enlace que envuelven una codificación interna (texto por defecto)
    /// con compresión y cifrado
    /// </summary>
    public abstract class CommonMessageEncodingBindingElement : MessageEncodingBindingElement
    {
        protected MessageEncodingBindingElement innerBindingElement;

        protected CommonMessageEncodingBindingElement()
            : this(new TextMessageEncodingBindingElement())
        {
        }

        protected CommonMessageEncodingBindingElement(MessageEncodingBindingElement messageEncoderBindingElement)
        {
            innerBindingElement = messageEncoderBindingElement;
        }

        public int ContentCompression { get; set; }

        public ContentEncryptionType ContentEncryption { get; set; }

        public string ContentEncoding { get; set; }

        public override MessageVersion MessageVersion
        {
            get { return innerBindingElement.MessageVersion; }
            set { innerBindingElement.MessageVersion = value; }
        }

        public override IChannelFactory<TChannel> BuildChannelFactory<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelFactory<TChannel>();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }
    }
}
