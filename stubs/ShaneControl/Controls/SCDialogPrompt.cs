// Stands in for the ShaneControl library's SCDialogPrompt: a titled prompt box over a dimmed area, with a close button.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ShaneControl.Controls
{
    public class SCDialogPrompt : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(SCDialogPrompt), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleHeightProperty =
            DependencyProperty.Register(nameof(TitleHeight), typeof(double), typeof(SCDialogPrompt), new PropertyMetadata(40d));

        public static readonly DependencyProperty PromptContentProperty =
            DependencyProperty.Register(nameof(PromptContent), typeof(string), typeof(SCDialogPrompt), new PropertyMetadata(null));

        public static readonly DependencyProperty PromptBackgroundProperty =
            DependencyProperty.Register(nameof(PromptBackground), typeof(Brush), typeof(SCDialogPrompt), new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(nameof(CornerRadius), typeof(CornerRadius), typeof(SCDialogPrompt), new PropertyMetadata(new CornerRadius()));

        // 0 or less means the box takes the height of its content.
        public static readonly DependencyProperty PromptHeightProperty =
            DependencyProperty.Register(nameof(PromptHeight), typeof(double), typeof(SCDialogPrompt),
                new PropertyMetadata(double.NaN, null, (d, v) => (double)v > 0 ? v : double.NaN));

        static SCDialogPrompt()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCDialogPrompt), new FrameworkPropertyMetadata(typeof(SCDialogPrompt)));
        }

        public event EventHandler CloseClicked;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double TitleHeight
        {
            get => (double)GetValue(TitleHeightProperty);
            set => SetValue(TitleHeightProperty, value);
        }

        public string PromptContent
        {
            get => (string)GetValue(PromptContentProperty);
            set => SetValue(PromptContentProperty, value);
        }

        public Brush PromptBackground
        {
            get => (Brush)GetValue(PromptBackgroundProperty);
            set => SetValue(PromptBackgroundProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double PromptHeight
        {
            get => (double)GetValue(PromptHeightProperty);
            set => SetValue(PromptHeightProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Close") is ButtonBase close)
                close.Click += (s, e) => CloseClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
