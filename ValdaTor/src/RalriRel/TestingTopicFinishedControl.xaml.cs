/*
 * Shows a finished test's report: a title, a score whose text and wave fill colour follow
 * ScoreValue, a list of per-topic results coloured by correctness, and header and bottom areas
 * filled by the host. The score and the result list are pushed into named XAML elements by
 * property-changed callbacks, while the title, header and bottom presenters are bound to the
 * control's own properties only once Loaded fires. The reset, next and topic handlers raise events
 * for the host to handle, while the back handler calls BackPage on a ViewModelBase DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using QuaroDor;
using ValdaTor;
using RenraVex;
using RaldaVel;
using ShaneControl.Common;

namespace RalriRel
{
    /// <summary>
    /// TestingTopicFinishedControl.xaml 的交互逻辑
    /// </summary>
    public partial class TestingTopicFinishedControl
    {
        /// <summary>
        /// The default title text reaches tbTitle only through the binding made in the Loaded
        /// handler.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(TestingTopicFinishedControl), new PropertyMetadata("测试报告"));

        /// <summary>
        /// The default of -1 means any first real score, including 0, differs from the default and
        /// runs OnScoreValueChanged; setting the value the property already holds does not run the
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ScoreValueProperty = DependencyProperty.Register(
            "ScoreValue", typeof(double), typeof(TestingTopicFinishedControl),
            new PropertyMetadata(-1d, OnScoreValueChanged));

        /// <summary>
        /// The callback runs only when a different collection object is assigned, so adding to or
        /// editing the same collection does not recolour or refresh the list.
        /// </summary>
        public static readonly DependencyProperty ResultListProperty = DependencyProperty.Register(
            "ResultList", typeof(IEnumerable<TestingTopicResultInfo>), typeof(TestingTopicFinishedControl),
            new PropertyMetadata(null, OnResultListChanged));

        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register(
            "HeaderContent", typeof(object), typeof(TestingTopicFinishedControl), new PropertyMetadata(null));

        /// <summary>
        /// When HeaderContentTemplate is set, the ContentPresenter ignores
        /// HeaderContentTemplateSelector; the same holds for the bottom pair.
        /// </summary>
        public static readonly DependencyProperty HeaderContentTemplateProperty = DependencyProperty.Register(
            "HeaderContentTemplate", typeof(DataTemplate), typeof(TestingTopicFinishedControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderContentTemplateSelectorProperty =
            DependencyProperty.Register(
                "HeaderContentTemplateSelector", typeof(DataTemplateSelector), typeof(TestingTopicFinishedControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty BottomContentProperty = DependencyProperty.Register(
            "BottomContent", typeof(object), typeof(TestingTopicFinishedControl), new PropertyMetadata(null));

        public static readonly DependencyProperty BottomContentTemplateProperty = DependencyProperty.Register(
            "BottomContentTemplate", typeof(DataTemplate), typeof(TestingTopicFinishedControl), new PropertyMetadata(null));

        public static readonly DependencyProperty BottomContentTemplateSelectorProperty = DependencyProperty.Register(
            "BottomContentTemplateSelector", typeof(DataTemplateSelector), typeof(TestingTopicFinishedControl), new PropertyMetadata(null));

        public TestingTopicFinishedControl()
        {
            InitializeComponent();
            // The bindings are made in Loaded rather than here. If Loaded fires again, SetBinding
            // replaces each earlier binding, so repeating it does no harm.
            Loaded += TestingTopicFinishedControlLoaded;
        }

        public DataTemplateSelector BottomContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(BottomContentTemplateSelectorProperty); }
            set { SetValue(BottomContentTemplateSelectorProperty, value); }
        }

        public DataTemplate BottomContentTemplate
        {
            get { return (DataTemplate)GetValue(BottomContentTemplateProperty); }
            set { SetValue(BottomContentTemplateProperty, value); }
        }

        public object BottomContent
        {
            get { return (object)GetValue(BottomContentProperty); }
            set { SetValue(BottomContentProperty, value); }
        }

        public DataTemplateSelector HeaderContentTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(HeaderContentTemplateSelectorProperty); }
            set { SetValue(HeaderContentTemplateSelectorProperty, value); }
        }

        public DataTemplate HeaderContentTemplate
        {
            get { return (DataTemplate)GetValue(HeaderContentTemplateProperty); }
            set { SetValue(HeaderContentTemplateProperty, value); }
        }

        public object HeaderContent
        {
            get { return (object)GetValue(HeaderContentProperty); }
            set { SetValue(HeaderContentProperty, value); }
        }

        public IEnumerable<TestingTopicResultInfo> ResultList
        {
            get { return (IEnumerable<TestingTopicResultInfo>)GetValue(ResultListProperty); }
            set { SetValue(ResultListProperty, value); }
        }

        private static void OnResultListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var resultInfos = e.NewValue as IEnumerable<TestingTopicResultInfo>;
            // A null or empty new list returns early and leaves the previous ItemsSource showing;
            // Count() walks the whole sequence once for this check.
            if (resultInfos != null && (resultInfos != null && resultInfos.Count() > 0))
            {
                var control = d as TestingTopicFinishedControl;
                // Each item's BGColor becomes the colour string of the correct or error brush,
                // such as "#AARRGGBB". Both resource keys must hold SolidColorBrush values, or
                // reading Color fails.
                resultInfos?.ForEach(p => p.BGColor = ((Application.Current.Resources[
                    p.IsCorrect ? "IconBackground" : "TextErrorForeground"]
                    as System.Windows.Media.SolidColorBrush)).Color.ToString());
                // The item template reads the BGColor values written just above, so colouring has
                // to happen before the ItemsSource is set.
                control.icResultList.ItemsSource = resultInfos?.ToBindableCollection();
            }
        }

        public double ScoreValue
        {
            get { return (double)GetValue(ScoreValueProperty); }
            set { SetValue(ScoreValueProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private static void OnScoreValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = e.NewValue;
            // The pattern check keeps the cast below from failing if the new value is not a
            // double.
            if (obj is double)
            {
                var score = (double)obj;
                var control = d as TestingTopicFinishedControl;
                // The current culture formats the score, so 72.5 may show as "72.5" or "72,5".
                control.runScore.Text = score.ToString();
                // The pass threshold is 60 and includes it: a score of 60 uses IconBackground, and
                // 59.5 uses TextErrorForeground.
                control.scWavePB.WaveFill =
                    (Application.Current.Resources[score >= 60 ? "IconBackground" : "TextErrorForeground"]
                        as System.Windows.Media.SolidColorBrush);
            }
        }

        // Event
        public event EventHandler ResetTestingClick;

        public event EventHandler NextTestingClick;

        public event EventHandler<SolnoroBaseEventArgs> TopicSelectionChanged;

        /// <summary>
        /// With no subscriber nothing happens; the host decides what "next" means.
        /// </summary>
        private void NextTesting(object sender, RoutedEventArgs e)
        {
            NextTestingClick?.Invoke(this, EventArgs.Empty);
        }

        private void ResetTesting(object sender, RoutedEventArgs e)
        {
            ResetTestingClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Back navigation goes through the DataContext rather than an event; when the DataContext
        /// is not a ViewModelBase, the click does nothing.
        /// </summary>
        private void TopicFinishBackClick(object sender, RoutedEventArgs e)
        {
            var vmBase = DataContext as ViewModelBase;
            vmBase?.BackPage();
        }

        /// <summary>
        /// Only a Border whose DataContext is a result item raises the event; any other sender is
        /// ignored.
        /// </summary>
        private void TopicNoMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var resultInfo = (sender as Border)?.DataContext as TestingTopicResultInfo;
            if (resultInfo != null)
            {
                // TopicNo counts from 1 and IntValue from 0, so topic 3 is reported as index 2.
                TopicSelectionChanged?.Invoke(this, new SolnoroBaseEventArgs() { IntValue = resultInfo.TopicNo - 1 });
            }
        }

        private void TestingTopicFinishedControlLoaded(object sender, RoutedEventArgs e)
        {
            // Source = this ties these bindings to the control's own properties whatever
            // DataContext it inherits, and that DataContext is kept for the view model used by the
            // back handler.
            tbTitle.SetBinding(TextBlock.TextProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("Title")
            });
            cpHeader.SetBinding(ContentPresenter.ContentProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("HeaderContent")
            });
            cpHeader.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("HeaderContentTemplate")
            });
            cpHeader.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("HeaderContentTemplateSelector")
            });

            cpBottom.SetBinding(ContentPresenter.ContentProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("BottomContent")
            });
            cpBottom.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("BottomContentTemplate")
            });
            cpBottom.SetBinding(ContentPresenter.ContentTemplateSelectorProperty, new Binding()
            {
                Source = this,
                Path = new PropertyPath("BottomContentTemplateSelector")
            });
        }
    }
}
