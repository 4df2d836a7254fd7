/*
 * Wraps an existing encoder factory and exposes one ServerMessageEncoder built around that
 * factory's encoder. It reports the message version of that encoder.
 */
using System;
using System.Text;

using System.ServiceModel.Channels;

namespace GDESPACHO.Servidor
{
    public class ServerMessageEncoderFactory : MessageEncoderFactory
    {
        MessageEncoder encoder;

        public ServerMessageEncoderFactory(MessageEncoderFactory messageEncoderFactory)
        {
            if (messageEncoderFactory == null)
                throw new ArgumentNullException("messageEncoderFactory", "A valid message encoder factory must be passed to the ServerMessageEncoder");

            // Created once and returned on every Encoder read, so settings put on it later stay in
            // effect.
            encoder = new ServerMessageEncoder(messageEncoderFactory.Encoder);
        }

        public override MessageEncoder Encoder
        {
            get { return this.encoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return this.encoder.MessageVersion; }
        }

    }

}
