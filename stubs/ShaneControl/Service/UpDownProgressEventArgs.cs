// Stands in for the ShaneControl library (Service: upload/download progress).
using System;

namespace ShaneControl.Service
{
    public class UpDownProgressEventArgs : EventArgs
    {
        public UpDownProgressEventArgs(int percent, long currentBytes, long totalBytes)
        {
            ProgressPercentage = percent;
        }

        // 0-100; -1 marks a failed transfer.
        public double ProgressPercentage { get; }
    }
}
