/*
 * Configuration element that reads the contentCompression, contentEncryption and contentEncoding
 * attributes of a binding, with defaults 0, none and utf-8, and copies them onto the binding
 * element it configures. ApplyConfiguration first lets the base class apply the common settings
 * and only then casts the element. It can therefore only configure a
 * CommonMessageEncodingBindingElement subclass; any other element gives an InvalidCastException
 * after the base settings are applied.
 */
using System.Configuration;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;

namespace GDESPACHO.Common
{
    /// <summary>
    /// Elemento de configuración con la compresión, el cifrado y la codificación de los mensajes
    /// </summary>
    public abstract class CommonMessageEncodingElement : BindingElementExtensionElement
    {
        [ConfigurationProperty("contentCompression", DefaultValue = 0)]
        public int ContentCompression
        {
            get { return (int)base["contentCompression"]; }
            set { base["contentCompression"] = value; }
        }

        [ConfigurationProperty("contentEncryption", DefaultValue = ContentEncryptionType.none)]
        public ContentEncryptionType ContentEncryption
        {
            get { return (ContentEncryptionType)base["contentEncryption"]; }
            set { base["contentEncryption"] = value; }
        }

        [ConfigurationProperty("contentEncoding", DefaultValue = "utf-8")]
        public string ContentEncoding
        {
            get { return (string)base["contentEncoding"]; }
            set { base["contentEncoding"] = value; }
        }

        public override void ApplyConfiguration(BindingElement bindingElement)
        {
            base.ApplyConfiguration(bindingElement);
            CommonMessageEncodingBindingElement element = (CommonMessageEncodingBindingElement)bindingElement;
            element.ContentCompression = ContentCompression;
            element.ContentEncryption = ContentEncryption;
            element.ContentEncoding = ContentEncoding;
        }
    }
}
