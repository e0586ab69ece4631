// Stands in for the ShaneControl library's SCCarousel: a selector that shows only its selected item, with
// previous/next buttons shown by SwitchButtonVisibility.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ShaneControl.Controls
{
    public class SCCarousel : Selector
    {
        public static readonly DependencyProperty SwitchButtonVisibilityProperty =
            DependencyProperty.Register(nameof(SwitchButtonVisibility), typeof(Visibility), typeof(SCCarousel), new PropertyMetadata(Visibility.Collapsed));

        static SCCarousel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SCCarousel), new FrameworkPropertyMetadata(typeof(SCCarousel)));
        }

        public Visibility SwitchButtonVisibility
        {
            get => (Visibility)GetValue(SwitchButtonVisibilityProperty);
            set => SetValue(SwitchButtonVisibilityProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (GetTemplateChild("PART_Previous") is ButtonBase previous)
                previous.Click += (s, e) => { if (SelectedIndex > 0) SelectedIndex--; };
            if (GetTemplateChild("PART_Next") is ButtonBase next)
                next.Click += (s, e) => { if (SelectedIndex < Items.Count - 1) SelectedIndex++; };
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ShowIfSelected(element);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            for (int i = 0; i < Items.Count; i++)
                ShowIfSelected(ItemContainerGenerator.ContainerFromIndex(i));
        }

        private void ShowIfSelected(DependencyObject container)
        {
            if (container is UIElement element)
                element.Visibility = ItemContainerGenerator.IndexFromContainer(container) == SelectedIndex ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
