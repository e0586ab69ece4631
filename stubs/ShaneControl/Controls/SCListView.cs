// Stands in for the ShaneControl library's SCListView: a ListView with a header above the items, and a load-more
// footer that raises DataLoading when the list is scrolled to its end.
using System;
using System.Windows;
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCListView : ListView
    {
        public static readonly DependencyProperty IsAllLoadedProperty =
            DependencyProperty.Register(nameof(IsAllLoaded), typeof(bool), typeof(SCListView), new PropertyMetadata(false));

        public static readonly DependencyProperty IsLoadingFinishedProperty =
            DependencyProperty.Register(nameof(IsLoadingFinished), typeof(bool), typeof(SCListView), new PropertyMetadata(true));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(SCListView), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderTemplateProperty =
            DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(SCListView), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderTemplateSelectorProperty =
            DependencyProperty.Register("HeaderTemplateSelector", typeof(DataTemplateSelector), typeof(SCListView), new PropertyMetadata(null));

        public static readonly DependencyProperty BottomShowHorizontalAlignmentProperty =
            DependencyProperty.Register("BottomShowHorizontalAlignment", typeof(HorizontalAlignment), typeof(SCListView), new PropertyMetadata(HorizontalAlignment.Stretch));

        public static readonly DependencyProperty BootomWidthProperty =
            DependencyProperty.Register("BootomWidth", typeof(double), typeof(SCListView), new PropertyMetadata(double.NaN));

        static SCListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCListView), new FrameworkPropertyMetadata(typeof(SCListView)));
        }

        public SCListView()
        {
            AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
        }

        public event EventHandler DataLoading;

        public bool IsAllLoaded
        {
            get => (bool)GetValue(IsAllLoadedProperty);
            set => SetValue(IsAllLoadedProperty, value);
        }

        public bool IsLoadingFinished
        {
            get => (bool)GetValue(IsLoadingFinishedProperty);
            set => SetValue(IsLoadingFinishedProperty, value);
        }

        // Scrolling down to the end asks for the next page, unless one is loading or all are loaded.
        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer sv && sv == GetTemplateChild("PART_ScrollViewer")
                && e.VerticalChange > 0 && sv.VerticalOffset >= sv.ScrollableHeight - 1 && IsLoadingFinished && !IsAllLoaded)
            {
                DataLoading?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
