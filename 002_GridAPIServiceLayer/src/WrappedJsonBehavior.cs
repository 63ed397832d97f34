using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace Grid_API.ServiceLayer
{
    /// <summary>
    /// WebHttpBehavior for Mono 6.8, which cannot read a wrapped JSON body with more than one member and
    /// whose own fault for an unreadable request ends the process. Wrapped bodies are read by
    /// WrappedJsonFormatter; a request that cannot be read gets a JSON error reply.
    /// </summary>
    public class WrappedJsonBehavior : WebHttpBehavior
    {
        protected override IDispatchMessageFormatter GetRequestDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            IDispatchMessageFormatter formatter = base.GetRequestDispatchFormatter(operationDescription, endpoint);
            WebInvokeAttribute invoke = operationDescription.Behaviors.Find<WebInvokeAttribute>();
            if (invoke != null && invoke.UriTemplate == null && (invoke.BodyStyle == WebMessageBodyStyle.Wrapped || invoke.BodyStyle == WebMessageBodyStyle.WrappedRequest))
            {
                return new WrappedJsonFormatter(operationDescription, formatter);
            }
            return formatter;
        }

        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            base.AddServerErrorHandlers(endpoint, endpointDispatcher);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(new JsonErrorHandler());
        }
    }

    /// <summary>
    /// Binds each member of the body's JSON object to the parameter of the same name; replies go through the base formatter.
    /// </summary>
    public class WrappedJsonFormatter : IDispatchMessageFormatter
    {
        private readonly OperationDescription operation;
        private readonly IDispatchMessageFormatter baseFormatter;

        public WrappedJsonFormatter(OperationDescription operation, IDispatchMessageFormatter baseFormatter)
        {
            this.operation = operation;
            this.baseFormatter = baseFormatter;
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            OperationContext context = OperationContext.Current;
            if (context.Extensions.Find<WebOperationContext>() == null)
            {
                context.Extensions.Add(new WebOperationContext(context));
            }
            // The request's URI, which Mono's own formatter (and WCF's dispatcher) gives as the UriTemplateMatch.
            WebOperationContext.Current.IncomingRequest.UriTemplateMatch = new UriTemplateMatch { BaseUri = context.EndpointDispatcher.EndpointAddress.Uri, RequestUri = message.Headers.To };
            if (message.IsEmpty)
            {
                return;
            }
            MessagePartDescriptionCollection parts = operation.Messages[0].Body.Parts;
            try
            {
                XmlDictionaryReader reader = message.GetReaderAtBodyContents();
                reader.ReadStartElement("root");
                while (reader.IsStartElement())
                {
                    MessagePartDescription part = parts.FirstOrDefault(p => p.Name == reader.LocalName);
                    if (part == null)
                    {
                        reader.Skip();
                        continue;
                    }
                    parameters[part.Index] = new DataContractJsonSerializer(part.Type, part.Name).ReadObject(reader, false);
                }
            }
            catch (Exception ex)
            {
                // A body that cannot be read is the client's error (400); Mono would answer an XmlException with an empty reply.
                throw new SerializationException(ex.Message, ex);
            }
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            return baseFormatter.SerializeReply(messageVersion, parameters, result);
        }
    }

    /// <summary>
    /// Replies to an exception that no operation caught (an unreadable request) with its message as JSON:
    /// 400 when the body could not be read, else 500.
    /// </summary>
    public class JsonErrorHandler : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            if (fault != null)
            {
                return;
            }
            fault = Message.CreateMessage(version, null, error.Message, new DataContractJsonSerializer(typeof(string)));
            fault.Properties.Add(WebBodyFormatMessageProperty.Name, new WebBodyFormatMessageProperty(WebContentFormat.Json));
            HttpResponseMessageProperty http = new HttpResponseMessageProperty();
            http.StatusCode = error is SerializationException ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError;
            http.Headers[HttpResponseHeader.ContentType] = "application/json; charset=utf-8";
            fault.Properties.Add(HttpResponseMessageProperty.Name, http);
        }
    }

    /// <summary>
    /// WebHttpBinding whose encoder lets a body that cannot be read reach the formatter: Mono's encoder reads the
    /// start of the body while the request is received, and a body it cannot read there gets no reply or, when
    /// empty or without a content type, ends the process.
    /// </summary>
    public class JsonWebHttpBinding : WebHttpBinding
    {
        public override BindingElementCollection CreateBindingElements()
        {
            BindingElementCollection elements = base.CreateBindingElements();
            elements.Insert(0, new DeferredErrorEncodingElement(elements.Remove<WebMessageEncodingBindingElement>()));
            return elements;
        }
    }

    public class DeferredErrorEncodingElement : MessageEncodingBindingElement
    {
        private readonly MessageEncodingBindingElement inner;

        public DeferredErrorEncodingElement(MessageEncodingBindingElement inner)
        {
            this.inner = inner;
        }

        public override MessageVersion MessageVersion
        {
            get { return inner.MessageVersion; }
            set { inner.MessageVersion = value; }
        }

        public override BindingElement Clone()
        {
            return new DeferredErrorEncodingElement((MessageEncodingBindingElement)inner.Clone());
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new Factory(new Encoder(inner.CreateMessageEncoderFactory().Encoder));
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        private class Factory : MessageEncoderFactory
        {
            private readonly MessageEncoder encoder;

            public Factory(MessageEncoder encoder)
            {
                this.encoder = encoder;
            }

            public override MessageEncoder Encoder { get { return encoder; } }

            public override MessageVersion MessageVersion { get { return encoder.MessageVersion; } }
        }

        private class Encoder : MessageEncoder
        {
            private readonly MessageEncoder inner;

            public Encoder(MessageEncoder inner)
            {
                this.inner = inner;
            }

            public override string ContentType { get { return inner.ContentType; } }

            public override string MediaType { get { return inner.MediaType; } }

            public override MessageVersion MessageVersion { get { return inner.MessageVersion; } }

            public override bool IsContentTypeSupported(string contentType)
            {
                return contentType == null || inner.IsContentTypeSupported(contentType);
            }

            public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
            {
                MemoryStream body = new MemoryStream();
                stream.CopyTo(body);
                try
                {
                    // Mono's JSON reader closes a cut-off object by itself and ignores text after it: such a body is refused.
                    if (body.Length > 0 && contentType != null && contentType.Contains("json"))
                    {
                        JToken.Parse(Encoding.UTF8.GetString(body.ToArray()));
                    }
                    return inner.ReadMessage(new MemoryStream(body.ToArray()), maxSizeOfHeaders, contentType);
                }
                catch (Exception ex)
                {
                    return Message.CreateMessage(MessageVersion, null, new FailingBody(ex));
                }
            }

            public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
            {
                return inner.ReadMessage(buffer, bufferManager, contentType);
            }

            public override void WriteMessage(Message message, Stream stream)
            {
                inner.WriteMessage(message, stream);
            }

            public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
            {
                return inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);
            }
        }

        // A body that could not be read: reading it raises the error.
        private class FailingBody : BodyWriter
        {
            private readonly Exception error;

            public FailingBody(Exception error) : base(true)
            {
                this.error = error;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                throw new SerializationException(error.Message, error);
            }
        }
    }
}
