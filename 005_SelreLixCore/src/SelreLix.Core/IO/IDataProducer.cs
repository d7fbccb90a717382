/*
 * Contract for a connection to an IEndPoint. It opens and closes asynchronously, can reconnect
 * automatically with an interval and a maximum count, and accepts decoders and encoders. It sends
 * IEncodeData and raises events for opening, closing, received data, state changes and caught
 * exceptions.
 */
using System;
using System.Threading.Tasks;
using SelreLix.Core.Codec;

namespace SelreLix.Core.IO
{
    public interface IDataProducer
    {
        IEndPoint EndPoint { get; set; }
        DataProducerState State { get; }
        TimeSpan TimeOut { get; set; }

        bool AutoReconnect { get; set; }

        TimeSpan ReconnectInterval { get; set; }

        int MaxReconnectTime { get; set; }

        /// <summary>
        /// Reset takes a new endpoint, separate from setting the EndPoint property.
        /// </summary>
        void Reset(IEndPoint endPoint);

        Task<bool> Open();
        void Reconnect();

        Task<bool> Close();

        void AddDecoder(IDataDecoder dataDecoder);

        void AddEncoder(IDataEncoder dataEncoder);

        Task Send(IEncodeData data);

        event EventHandler Opened;

        event EventHandler Closed;

        event DataReceivedEventHandler DataReceived;

        event DataProducerStateChangedEventHandler StateChanged;

        event EventHandler<IoExceptionEventArgs> ExceptionCaught;
    }
}
