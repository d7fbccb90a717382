/*
 * Delegate signature used by IDataProducer's StateChanged event.
 */
namespace SelreLix.Core.IO
{
    public delegate void DataProducerStateChangedEventHandler(object sender, DataProducerStateChangedEventArgs e);
}
