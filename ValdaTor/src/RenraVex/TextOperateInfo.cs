/*
 * Describes one styling operation on question text: a span given by a start position and a length,
 * plus bold and color settings. Each value is a change-notifying property, and none is validated.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 题目文字操作实体
    /// </summary>
    public class TextOperateInfo: PropertyChangedBase
    {
        /// <summary>
        /// 操作的文字
        /// </summary>
        public string Text
        {
            get => text;
            set => Set(ref text, value);
        }
        private string text;

        /// <summary>
        /// 起始位置
        /// </summary>
        public int StartPosition
        {
            // No range checks are made. Negative values, or a span running past the end of the
            // text, are stored as given and never clamped.
            get => startPosition;
            set => Set(ref startPosition, value);
        }
        private int startPosition;
        
        /// <summary>
        /// 操作长度
        /// </summary>
        public int OperateLength
        {
            get => operateLength;
            set => Set(ref operateLength, value);
        }
        private int operateLength;
        /// <summary>
        /// 是否加粗
        /// </summary>
        public bool IsBold
        {
            get => isBold;
            set => Set(ref isBold, value);
        }
        private bool isBold;

        /// <summary>
        /// 文字颜色
        /// </summary>
        public string TextColor
        {
            // A free-form string; no color format is parsed or enforced here.
            get => textColor;
            set => Set(ref textColor, value);
        }
        private string textColor;
    }
}
