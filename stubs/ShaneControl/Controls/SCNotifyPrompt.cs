// Stands in for the ShaneControl library's SCNotifyPrompt: shows PromptText while IsShowPrompt, hiding itself after two seconds.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ShaneControl.Controls
{
    public class SCNotifyPrompt : Control
    {
        public static readonly DependencyProperty PromptTextProperty =
            DependencyProperty.Register(nameof(PromptText), typeof(string), typeof(SCNotifyPrompt), new PropertyMetadata(null, OnPromptChanged));

        public static readonly DependencyProperty IsShowPromptProperty =
            DependencyProperty.Register(nameof(IsShowPrompt), typeof(bool), typeof(SCNotifyPrompt), new PropertyMetadata(false, OnPromptChanged));

        private readonly DispatcherTimer hideTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };

        static SCNotifyPrompt()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCNotifyPrompt), new FrameworkPropertyMetadata(typeof(SCNotifyPrompt)));
        }

        public SCNotifyPrompt()
        {
            hideTimer.Tick += (s, e) => IsShowPrompt = false;
        }

        public string PromptText
        {
            get => (string)GetValue(PromptTextProperty);
            set => SetValue(PromptTextProperty, value);
        }

        public bool IsShowPrompt
        {
            get => (bool)GetValue(IsShowPromptProperty);
            set => SetValue(IsShowPromptProperty, value);
        }

        // A new text or a new show starts the two seconds again.
        private static void OnPromptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctl = (SCNotifyPrompt)d;
            ctl.hideTimer.Stop();
            if (ctl.IsShowPrompt)
                ctl.hideTimer.Start();
        }
    }
}
