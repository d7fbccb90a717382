/*
 * Contract for scanning for endpoints. Scans start, with an optional filter, and stop
 * asynchronously, each returning a Task<Exception>. Found sessions are kept in Sessions, with
 * events for updates and for scan timeout.
 */
using System;
using System.Threading.Tasks;

using System.Collections.Generic;

namespace SelreLix.Core.IO
{
    public interface IDataProducerManager
    {
        ICollection<IEndPoint> Sessions { get; }

        bool IsScanning { get; }

        TimeSpan TimeOut { get; set; }

        Task<Exception> StartScanAsync(IEndPoint filter = null);

        Task<Exception> StopScanAsync();

        event EventHandler<SessionUpdateEventArgs> SessionUpdated;

        event EventHandler ScanTimeoutElapsed;
    }
}
