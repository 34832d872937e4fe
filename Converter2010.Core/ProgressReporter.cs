using System.ComponentModel;

namespace Converter2010.Core
{
    /// <summary>
    /// Passes a transfer's progress to the background worker that runs it; without a worker
    /// the progress is only logged.
    /// </summary>
    public class ProgressReporter
    {
        private readonly BackgroundWorker _worker;

        public ProgressReporter()
        {
        }

        public ProgressReporter(BackgroundWorker worker)
        {
            _worker = worker;
        }

        public void ReportProgress(int percentProgress, string message)
        {
            if (_worker != null && _worker.WorkerReportsProgress)
                _worker.ReportProgress(percentProgress, message);
            else
                logger.AddMessage(message, LogMessageType.SimpleMessage, LogMessageCreater.DocTransfer);
        }
    }
}
