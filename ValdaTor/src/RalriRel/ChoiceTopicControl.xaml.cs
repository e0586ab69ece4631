/*
 * Displays one multiple-choice question as a WPF user control that the host configures entirely
 * through dependency properties. When loaded, it binds OptionList to one of two list views and
 * picks the item template from IsImageSelected and ShowType. Clicking an option marks it, also
 * marks the correct option when the choice is wrong, shows gdMask and raises
 * ChoiceResultCompleted. The click handler does nothing while gdMask is visible, so it takes one
 * answer per question. On load, a stored MyAnswer is replayed through the same handler, and
 * setting IsResetTopic to true clears the marks and accepts a new answer.
 */
using Caliburn.Micro;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using RenraVex;
using ShaneControl.Common;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
    /// <summary>
    /// Interaction logic for ChoiceTopicControl.xaml
    /// </summary>
    public partial class ChoiceTopicControl : UserControl
    {
        /// <summary>
        /// Read only in the Loaded handler, so changing it later has no effect. 0 selects the "Two"
        /// image template with a virtualizing panel and a 400 maximum width; any other value
        /// selects the "One" template, and 1 also presets every option's foreground.
        /// </summary>
        public int ShowType
        {
            get { return (int)GetValue(ShowTypeProperty); }
            set { SetValue(ShowTypeProperty, value); }
        }
        // Using a DependencyProperty as the backing store for ShowType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ShowTypeProperty =
            DependencyProperty.Register("ShowType", typeof(int), typeof(ChoiceTopicControl), new PropertyMetadata(0));
        
        public BindableCollection<PraciteOptionInfo> OptionList
        {
            get { return (BindableCollection<PraciteOptionInfo>)GetValue(OptionListProperty); }
            set { SetValue(OptionListProperty, value); }
        }
        // Using a DependencyProperty as the backing store for OptionList.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OptionListProperty =
            DependencyProperty.Register("OptionList", typeof(BindableCollection<PraciteOptionInfo>), typeof(ChoiceTopicControl), new PropertyMetadata(null));
        
        /// <summary>
        /// Read only on load. It chooses lvImgOption over lvOption for display, and the replay of
        /// MyAnswer searches the same list.
        /// </summary>
        public bool IsImageSelected
        {
            get { return (bool)GetValue(IsImageSelectedProperty); }
            set { SetValue(IsImageSelectedProperty, value); }
        }
        // Using a DependencyProperty as the backing store for IsImageSelected.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsImageSelectedProperty =
            DependencyProperty.Register("IsImageSelected", typeof(bool), typeof(ChoiceTopicControl), new PropertyMetadata(false));
                
        /// <summary>
        /// Matched by plain string equality against each option's Letter, both to find the correct
        /// option and to judge the selection.
        /// </summary>
        public string CorrectLetter
        {
            get { return (string)GetValue(CorrectLetterProperty); }
            set { SetValue(CorrectLetterProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CorrectLeter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CorrectLetterProperty =
            DependencyProperty.Register("CorrectLetter", typeof(string), typeof(ChoiceTopicControl), new PropertyMetadata(null));
        
        /// <summary>
        /// When this is true and MyAnswer is non-empty, loading replays MyAnswer as if the user had
        /// clicked it.
        /// </summary>
        public bool IsAnswerTopic
        {
            get { return (bool)GetValue(IsAnswerTopicProperty); }
            set { SetValue(IsAnswerTopicProperty, value); }
        }
        // Using a DependencyProperty as the backing store for IsAnswerTopic.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsAnswerTopicProperty =
            DependencyProperty.Register("IsAnswerTopic", typeof(bool), typeof(ChoiceTopicControl), new PropertyMetadata(false));
        
        public string MyAnswer
        {
            get { return (string)GetValue(MyAnswerProperty); }
            set { SetValue(MyAnswerProperty, value); }
        }
        // Using a DependencyProperty as the backing store for MyAnswer.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MyAnswerProperty =
            DependencyProperty.Register("MyAnswer", typeof(string), typeof(ChoiceTopicControl), new PropertyMetadata(null));
                
        public bool IsResetTopic
        {
            get { return (bool)GetValue(IsResetTopicProperty); }
            set { SetValue(IsResetTopicProperty, value); }
        }
        
        // Using a DependencyProperty as the backing store for IsResetTopic.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsResetTopicProperty =
            DependencyProperty.Register("IsResetTopic", typeof(bool), typeof(ChoiceTopicControl), new PropertyMetadata(false, OnIsResetTopicChanged));

        /// <summary>
        /// WPF calls this only when the value actually changes. To reset a second time, the host
        /// must set the property back to false before setting it to true again. Collapsing gdMask
        /// lets the click handler accept an answer again.
        /// </summary>
        private static void OnIsResetTopicChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool b && b)
            {
                var me = d as ChoiceTopicControl;
                me.gdMask.Visibility = Visibility.Collapsed;
                me.OptionList.ForEach(p => {
                    p.IsSelected = false;
                    p.IsSelectedCorrect = false;
                    p.SelectedForeground = null;
                    p.SelectedBackground = "Transparent";
                    p.SelectedBorderThickness = "0";
                });
            }
        }

        /// <summary>
        /// Raised for every accepted answer, whether it comes from a real click or from the replay
        /// on load.
        /// </summary>
        public event EventHandler<ChoiceResultEventArgs> ChoiceResultCompleted;

        public ChoiceTopicControl()
        {
            InitializeComponent();

            // Setting the context on the inner root lets the XAML bind to this control's own
            // properties, while the control's own DataContext stays inherited from the host.
            gdRoot.DataContext = this;

            Loaded += ChoiceTopicControlLoaded;
        }

        /// <summary>
        /// e is optional so the Loaded handler can call this directly. In every case the sender
        /// must be a Border whose DataContext is the option.
        /// </summary>
        void SelectedOptionMouseLeftButtonUp(object sender, MouseButtonEventArgs e = null)
        {
            if (e != null)
                e.Handled = true;

            // A collapsed gdMask means the question is still unanswered. Making it visible first
            // means any later click is ignored until a reset.
            if (gdMask.Visibility == Visibility.Collapsed)
            {
                gdMask.Visibility = Visibility.Visible;

                var selectedAnswer = (sender as Border).DataContext as PraciteOptionInfo;
                // If no option carries CorrectLetter, this yields null: no option is marked, but
                // the event still fires. More than one match throws.
                var correctAnswer = OptionList.SingleOrDefault(p => p.Letter == CorrectLetter);
                var isCorrect = CorrectLetter == selectedAnswer?.Letter;
                if (selectedAnswer != null && correctAnswer != null)
                {
                    selectedAnswer.IsSelected = true;
                    selectedAnswer.IsSelectedCorrect = isCorrect;
                    selectedAnswer.SelectedBorderThickness = "2";
                    selectedAnswer.SelectedBackground = selectedAnswer.IsSelectedCorrect ? "#FFD1F6E6" : "#FFFFDEDE";
                    selectedAnswer.SelectedForeground = selectedAnswer.IsSelectedCorrect ? "#FF00BA6B" : "Red";

                    // Example: CorrectLetter "B" and the user picks "C". C gets the wrong-answer
                    // colours, B gets the same pair a correct pick would, and the event carries
                    // ("C", false).
                    if (!selectedAnswer.IsSelectedCorrect)
                    {
                        correctAnswer.IsSelected = true;
                        correctAnswer.IsSelectedCorrect = true;
                        correctAnswer.SelectedBorderThickness = "2";
                        correctAnswer.SelectedBackground = "#FFD1F6E6";
                        correctAnswer.SelectedForeground = "#FF00BA6B";
                    }
                }

                ChoiceResultCompleted?.Invoke(this, new ChoiceResultEventArgs(selectedAnswer.Letter, isCorrect));
            }
        }

        void ChoiceTopicControlLoaded(object sender, RoutedEventArgs e)
        {
            if (IsImageSelected)
            {
                if (ShowType == 1)
                    OptionList?.ForEach(p => p.SelectedForeground = "#FFE8E8E8");
                // The binding is created in code so that only the chosen list view receives the
                // options.
                lvImgOption.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath(nameof(OptionList)) });
                lvImgOption.ItemTemplate = ShowType == 0 ? Resources["ChoiceTopicImageOptionTwoListItemTemplate"] as DataTemplate : Resources["ChoiceTopicImageOptionOneListItemTemplate"] as DataTemplate;
                if (ShowType == 0)
                {
                    // This panel template comes from application-level resources, not from this
                    // control's resources.
                    lvImgOption.ItemsPanel = Application.Current.Resources["ListItemsVirtualizingPanelTemplate"] as ItemsPanelTemplate;
                    lvImgOption.MaxWidth = 400;
                }
                lvImgOption.Visibility = Visibility.Visible;
            }
            else
            {
                lvOption.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = this, Path = new PropertyPath(nameof(OptionList)) });
                lvOption.ItemTemplate = Resources["ChoiceTopicUnImageOptionListItemTemplate"] as DataTemplate;
                lvOption.Visibility = Visibility.Visible;
            }

            // Replays a saved answer: it clears the marks, finds the option's container and sends
            // it through the normal click path.
            if (IsAnswerTopic && !string.IsNullOrEmpty(MyAnswer))
            {
                gdMask.Visibility = Visibility.Collapsed;
                // Unlike the reset callback, this leaves SelectedForeground alone, so the ShowType
                // 1 preset above survives.
                OptionList.ForEach(p =>
                {
                    p.IsSelected = false;
                    p.IsSelectedCorrect = false;
                    p.SelectedBackground = "Transparent";
                    p.SelectedBorderThickness = "0";
                });

                var index = OptionList.FindIndex(p => p.Letter == MyAnswer);
                // Forces layout so that the item containers for the just-bound ItemsSource exist
                // before they are searched below.
                UpdateLayout();

                // Takes the ContentPresenter at the answer's position and then its first Border.
                // That Border inherits the option as DataContext, which is exactly what the click
                // handler reads.
                var tt = IsImageSelected
                    ? lvImgOption
                        .GetLogicalChildrenByType<ContentPresenter>(true)
                        ?.ElementAtOrDefault(index)
                        ?.GetFirstLogicalChildByType<Border>(true, "")
                    : lvOption
                        .GetLogicalChildrenByType<ContentPresenter>(true)
                        ?.ElementAtOrDefault(index)
                        ?.GetFirstLogicalChildByType<Border>(true, "");

                // If no matching container or Border is found, nothing is replayed and no event is
                // raised.
                if (tt != null)
                    SelectedOptionMouseLeftButtonUp(tt);
            }
        }
    }

    /// <summary>
    /// Carries the chosen option's Letter and whether it equalled CorrectLetter.
    /// </summary>
    public class ChoiceResultEventArgs : EventArgs
    {
        public string Letter { get; }
        public bool IsCorrect { get; }
        public ChoiceResultEventArgs(string l, bool isCorr)
        {
            Letter = l;
            IsCorrect = isCorr;
        }
    }
}
