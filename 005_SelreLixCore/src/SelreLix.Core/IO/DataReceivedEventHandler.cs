/*
 * Delegate signature used by IDataProducer's DataReceived event.
 */
namespace SelreLix.Core.IO
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);
}
