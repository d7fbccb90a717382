/*
 * Connection lifecycle states of a data producer, numbered from one.
 */
namespace SelreLix.Core.IO
{
    public enum DataProducerState
    {
        Disconnected = 1,
        Connecting = 2,
        Connected = 3,
        Disconnecting = 4
    }
}
