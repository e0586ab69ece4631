// Stands in for the ShaneControl library (Service: upload/download progress).
using System;

namespace ShaneControl.Service
{
    public class UpDownProgressEventArgs : EventArgs
    {
        public UpDownProgressEventArgs(int percent, long currentBytes, long totalBytes)
        {
            ProgressPercentage = percent;
            CurrentBytes = currentBytes;
            TotalBytes = totalBytes;
        }

        // 0-100; -1 marks a failed transfer.
        public double ProgressPercentage { get; }

        public long CurrentBytes { get; }

        public long TotalBytes { get; }
    }
}
