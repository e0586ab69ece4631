/*
 * Lets XAML set a TextBlock's font weight as a plain integer through the attached FontWeight
 * property, converting it to a WPF FontWeight in the change callback.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalriRel
{
    /// <summary>
    /// 字重
    /// </summary>
    public  class TextBlockBehavior : DependencyObject
    {
        /// <summary>
        /// FontWeightProperty
        /// </summary>
        public static readonly DependencyProperty FontWeightProperty =
           DependencyProperty.RegisterAttached("FontWeight",
                                               typeof(int),
                                               typeof(TextBlockBehavior),
                                               new PropertyMetadata(0, OnFontWeightChanged));

        /// <summary>
        /// 获取字重
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <returns>字重</returns>
        public static int GetFontWeight(DependencyObject obj)
        {
            return (int)obj.GetValue(FontWeightProperty);
        }

        /// <summary>
        /// 设置字重
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">字重</param>
        public static void SetFontWeight(DependencyObject obj, int value)
        {
            obj.SetValue(FontWeightProperty, value);
        }

        /// <summary>OnFontWeightChanged</summary>
        /// <param name="d">线参数</param>
        /// <param name="e">参数</param>
        private static void OnFontWeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The registered default of 0 means no override. Zero or negative values are ignored,
            // so the TextBlock keeps whatever weight it already has.
            if (e.NewValue is int value && value > 0)
            {
                if (d is TextBlock tb)
                {
                    // The integer is taken as an OpenType weight, so 400 gives Normal and 700
                    // gives Bold. It is applied only when the target is a TextBlock.
                    tb.FontWeight = FontWeight.FromOpenTypeWeight(value);
                }
            }
        }
    }
}
