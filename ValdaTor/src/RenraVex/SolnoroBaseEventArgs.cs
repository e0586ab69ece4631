/*
 * Event arguments carrying a bool, a double and an int value, each settable by whoever raises the
 * event.
 */
using System;

namespace RenraVex
{
    /// <summary>
    /// 控件事件携带的值
    /// </summary>
    public class SolnoroBaseEventArgs : EventArgs
    {
        public bool BoolValue { get; set; }

        public double DoubleValue { get; set; }

        public int IntValue { get; set; }
    }
}
