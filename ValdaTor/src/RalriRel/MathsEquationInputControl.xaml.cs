/*
 * Provides an on-screen keypad that drives a MathsEditorControl named editor. On first load it
 * subscribes Border elements to click handlers, choosing them by Tag in three grids and by name
 * for the fixed keys. Letter and digit keys type their TextBlock text, while equation and
 * comparison keys turn the Border's name into a CommandDetails. OK reads the editor's LaTeX and
 * PNG image, clears the editor and raises LateXValueChanged with both values. Letter, digit and
 * equation keys hand keyboard focus back to the editor, and loading or SetFocus does the same
 * after a 100 ms delay.
 */
using Editor;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Windows.UI.Xaml.Media;
using ShaneControl.Common;

namespace RalriRel
{
    /// <summary>
    /// Interaction logic for MathsEquationInputControl.xaml
    /// </summary>
    public partial class MathsEquationInputControl : UserControl
    {
        public MathsEquationInputControl()
        {
            InitializeComponent();
            this.Loaded += MathsEquationInputControlLoaded;
        }

        /// <summary>
        /// 取消使用隱藏鍵盤事件
        /// </summary>
        public event EventHandler? HiddenKeyboarded;

        /// <summary>
        /// Raised only by the OK key, carrying the LaTeX and image bytes that were read before the
        /// editor was cleared.
        /// </summary>
        public event EventHandler<MathsEquationEventArgs>? LateXValueChanged;
        
        /// <summary>
        /// The order matters here: both values are read before ClearValue, because ClearValue only
        /// returns once ToLateX is empty.
        /// </summary>
        private void OkMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            // 取出結果
            string latex = editor.ToLateX();
            byte[] imgBytes = editor.GetImageBytes();
            // 清空
            editor.ClearValue();
            this.LateXValueChanged?.Invoke(this, new MathsEquationEventArgs(latex, imgBytes));
        }

        private void NextMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            // These codes follow MathsEditorControl.ConsumeKey: 2 is Right, 1 is Left and 0 is
            // Backspace.
            editor.ConsumeKey(2);
        }

        private void PrevMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            editor.ConsumeKey(1);
        }

        private void BackDeleteMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            editor.ConsumeKey(0);
        }

        private void CompareMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border bd)
            {
                CommandDetails? commandDetails = null;

                // The Border's name selects the character. An unknown name leaves commandDetails
                // null, which HandleUserCommand ignores. All four characters are inserted as Text
                // commands rather than as typed keys.
                switch (bd.Name)
                {
                    case "bdLT":
                        commandDetails = new CommandDetails { UnicodeString = "<", CommandType = Editor.CommandType.Text };
                        break;
                    case "bdRT":
                        commandDetails = new CommandDetails { UnicodeString = ">", CommandType = Editor.CommandType.Text };
                        break;
                    case "bdLTEqual":
                        commandDetails = new CommandDetails { UnicodeString = "⩽", CommandType = Editor.CommandType.Text };
                        break;
                    case "bdRTEqual":
                        commandDetails = new CommandDetails { UnicodeString = "⩾", CommandType = Editor.CommandType.Text };
                        break;
                    default:
                        break;
                }

                editor.HandleUserCommand(commandDetails);
            }
        }

        private void HiddenKeyboardMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            // Only raises HiddenKeyboarded; hiding the keypad is left to the subscribers.
            HiddenKeyboarded?.Invoke(this, EventArgs.Empty);
        }

        
        /// <summary>
        /// The two images serve as the case indicator and are toggled together. Every TextBlock in
        /// gdLetterInput is then lower-cased if imgLower is now visible, and upper-cased otherwise;
        /// for example, "a" becomes "A" when imgLower collapses. Because letter keys type their
        /// TextBlock text, this decides the case typed next.
        /// </summary>
        private void ConvertUpLowMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            imgUpper.Visibility = imgUpper.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            imgLower.Visibility = imgLower.Visibility == System.Windows.Visibility.Visible ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            gdLetterInput.GetLogicalChildrenByType<TextBlock>(true)?.ForEach(p =>
            {
                p.Text = imgLower.Visibility == System.Windows.Visibility.Visible ? p.Text.ToLower() : p.Text.ToUpper();
            });
        }
        
        /// <summary>
        /// Types the TextBlock text directly through ConsumeText, so it skips the keyboard path's
        /// slash check and hyphen replacement. A sender that is not a Border with a TextBlock child
        /// types nothing but still refocuses the editor.
        /// </summary>
        private void LetterNumButtonMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            if (sender is Border bd)
            {
                if (bd.Child is TextBlock tb)
                {
                    editor.ConsumeText(tb.Text);
                }
            }

            // Focus returns to the editor so physical keyboard input keeps reaching it after a
            // keypad click.
            if (true != editor.IsFocused)
            {
                editor.Focus();
            }
        }

        private void EquationButtonMouseLeftButtonUp(object? sender, MouseButtonEventArgs e)
        {
            CommandDetails? commandDetails = null;

            // A null sender or a sender that is not a Border gives a null name, which falls to
            // default and leaves a null command that HandleUserCommand ignores. CommandParam
            // varies by command: 0 for roots and fractions, Position.Right for exponents and a
            // left/right bar pair for absolute value.
            switch ((sender as Border)?.Name)
            {
                case "bdRootRadical":
                    commandDetails = new CommandDetails { CommandType = Editor.CommandType.nRoot, CommandParam = 0 };
                    break;
                case "bdRadical":
                    commandDetails = new CommandDetails { CommandType = Editor.CommandType.SquareRoot, CommandParam = 0 };
                    break;
                case "bdExponent":
                    commandDetails = new CommandDetails { CommandType = CommandType.Super, CommandParam = Position.Right };
                    break;
                case "bdSquareExponent":
                    // '^{2}'
                    commandDetails = new CommandDetails { CommandType = CommandType.Super, CommandParam = Position.Right, DefaultValue = "2" };
                    break;
                case "bdAbsolute":
                    commandDetails = new CommandDetails { CommandType = Editor.CommandType.LeftRightBracket, CommandParam = new Editor.BracketSignType[] { Editor.BracketSignType.LeftBar, Editor.BracketSignType.RightBar } };
                    break;
                case "bdFraction":
                    commandDetails = new CommandDetails { CommandType = Editor.CommandType.DivRegular, CommandParam = 0 };
                    break;
                case "bdPie":
                    commandDetails = new CommandDetails { UnicodeString = "π", CommandType = Editor.CommandType.Text };
                    break;
                case "bdOr":
                    commandDetails = new CommandDetails { UnicodeString = "或", CommandType = Editor.CommandType.Text };
                    break;
                case "bdMinus":
                    commandDetails = new CommandDetails { UnicodeString = "−", CommandType = Editor.CommandType.Text };
                    break;
                case "bdPlus":
                    commandDetails = new CommandDetails { UnicodeString = "+", CommandType = Editor.CommandType.Text };
                    break;
                case "bdPlusMinus":
                    commandDetails = new CommandDetails { UnicodeString = "±", CommandType = Editor.CommandType.Text };
                    break;
                default:
                    break;
            }

            editor.HandleUserCommand(commandDetails);
            if (true != editor.IsFocused)
            {
                editor.Focus();
            }
        }

        /// <summary>
        /// Loaded can fire again each time the control re-enters the tree. This flag stops handlers
        /// from being added twice, which would make each click run twice.
        /// </summary>
        private bool isButtonWired;

        private async void MathsEquationInputControlLoaded(object? sender, System.Windows.RoutedEventArgs e)
        {
            if (!isButtonWired)
            {
                isButtonWired = true;
                // Only Borders tagged "Eq", "num" or "Letter" in their grids are wired, and the
                // digit and letter grids share one handler.
                gdEquation.GetLogicalChildrenByType<Border>(true)?.Where(p => p.Tag?.ToString() == "Eq")?.ForEach(b =>
                {
                    b.MouseLeftButtonUp += EquationButtonMouseLeftButtonUp;
                });
                gdNum.GetLogicalChildrenByType<Border>(true)?.Where(p => p.Tag?.ToString() == "num")?.ForEach(b =>
                {
                    b.MouseLeftButtonUp += LetterNumButtonMouseLeftButtonUp;
                });
                gdLetterInput.GetLogicalChildrenByType<Border>(true)?.Where(p => p.Tag?.ToString() == "Letter")?.ForEach(b =>
                {
                    b.MouseLeftButtonUp += LetterNumButtonMouseLeftButtonUp;
                });

                bdConvertUpLow.MouseLeftButtonUp += ConvertUpLowMouseLeftButtonUp;

                bdHiddenKeyboard.MouseLeftButtonUp += HiddenKeyboardMouseLeftButtonUp;

                bdLT.MouseLeftButtonUp += CompareMouseLeftButtonUp;
                bdRT.MouseLeftButtonUp += CompareMouseLeftButtonUp;
                bdLTEqual.MouseLeftButtonUp += CompareMouseLeftButtonUp;
                bdRTEqual.MouseLeftButtonUp += CompareMouseLeftButtonUp;

                bdBackDelete.MouseLeftButtonUp += BackDeleteMouseLeftButtonUp;
                bdPrev.MouseLeftButtonUp += PrevMouseLeftButtonUp;
                bdNext.MouseLeftButtonUp += NextMouseLeftButtonUp;
                bdOk.MouseLeftButtonUp += OkMouseLeftButtonUp;
            }

            // Runs on every Loaded, not just the first: after 100 ms the editor is focused if it
            // is not already. The await resumes on the UI thread, so Focus is called there.
            await Task.Delay(100);
            if (true != editor.IsFocused)
            {
                editor.Focus();
            }
        }

        /// <summary>
        /// Lets callers request the same delayed focus. Because it is async void, it returns before
        /// the focus happens.
        /// </summary>
        public async void SetFocus()
        {
            await Task.Delay(100);
            if (true != editor.IsFocused)
            {
                editor.Focus();
            }
        }
    }

    /// <summary>
    /// Carries the result of the OK key: the LaTeX text and the PNG bytes from GetImageBytes, both
    /// set once in the constructor.
    /// </summary>
    public class MathsEquationEventArgs : EventArgs
    {
        public string LateXString { get; private set; }

        public byte[] InputEquationImg { get; private set; }

        public MathsEquationEventArgs(string latex, byte[] imgBytes)
        {
            LateXString = latex;
            InputEquationImg = imgBytes;
        }
    }
}
