using System;
using System.Collections.Generic;

namespace RalriRel
{
    /// <summary>
    /// Event Arguments of the complete text
    /// </summary>
    public class FillResultEventArgs : EventArgs
    {
        /// <summary>
        /// Reference to the result of the fill in exam
        /// Key is the reference, Value is the value and bool if the answer is correct or not
        /// </summary>
        public List<(string Answer, string MyAnswer, bool IsCorrect)> ResultList { get; set; }

        /// <summary>
        /// Constructor of FillResultEventArgs class
        /// </summary>
        public FillResultEventArgs(List<(string Answer, string MyAnswer, bool IsCorrect)> l)
        {
            // The list is stored by reference, not copied, so later changes by the caller or a
            // handler show through here; a null list is kept as null.
            ResultList = l;
        }
    }
}
