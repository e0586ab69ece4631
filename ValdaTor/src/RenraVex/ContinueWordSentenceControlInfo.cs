/*
 * State for one word slot in a word-ordering exercise: the correct word, what the user entered,
 * how it looks, and whether it is selected, shown, expected, correct or marked wrong. All setters
 * notify through Set. No property is computed from another, so the flags and the brush keep
 * whatever the caller last assigned.
 */
using Caliburn.Micro;
using System.Windows.Media;

namespace RenraVex
{
    /// <summary>
    /// 连词成句的单词项
    /// </summary>
    public class ContinueWordSentenceControlInfo : PropertyChangedBase
    {
        private int wordNo;
        public int WordNo
        {
            get => wordNo;
            set => Set(ref wordNo, value);
        }

        /// <summary>
        /// An int, so it holds only whole numbers such as 0 or 1, never a fraction like 0.5.
        /// </summary>
        private int wordOpacity;
        public int WordOpacity
        {
            get => wordOpacity;
            set => Set(ref wordOpacity, value);
        }

        private string correntWord;
        public string CorrentWord
        {
            get => correntWord;
            set => Set(ref correntWord, value);
        }

        private string inputWord;
        public string InputWord
        {
            get => inputWord;
            set => Set(ref inputWord, value);
        }

        /// <summary>
        /// Set compares brushes by reference. Assigning a new brush raises PropertyChanged, but
        /// changing the Color of the same brush instance does not pass through this property.
        /// </summary>
        private SolidColorBrush inputTextForeground;
        public SolidColorBrush InputTextForeground
        {
            get => inputTextForeground;
            set => Set(ref inputTextForeground, value);
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }

        private bool isShowWord;
        public bool IsShowWord
        {
            get => isShowWord;
            set => Set(ref isShowWord, value);
        }

        private bool isWantInput;
        public bool IsWantInput
        {
            get => isWantInput;
            set => Set(ref isWantInput, value);
        }

        private bool isShowInputWord;
        public bool IsShowInputWord
        {
            get => isShowInputWord;
            set => Set(ref isShowInputWord, value);
        }

        /// <summary>
        /// Not computed from CorrentWord and InputWord. For example, both can be "cat" while
        /// IsCorrect stays false until a caller sets it.
        /// </summary>
        private bool isCorrect;
        public bool IsCorrect
        {
            get => isCorrect;
            set => Set(ref isCorrect, value);
        }

        private bool isShowErrorLine;
        public bool IsShowErrorLine
        {
            get => isShowErrorLine;
            set => Set(ref isShowErrorLine, value);
        }
    }
}
