/*
 * Hosts an equation editor inside a WPF control. An EquationRoot holds and draws the content, and
 * two Caret elements added to mainGrid mark the insertion point and are shared with that root.
 * Keyboard, text and mouse events, plus the public ConsumeKey, ConsumeText and HandleUserCommand
 * methods, all forward to the root. Most edits end in AdjustView, which resizes the control,
 * scrolls a parent ScrollViewer to keep the caret in view and requests a redraw. A timer blinks
 * the vertical caret until the control is unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;

namespace RalriRel
{
    using Editor;

    /// <summary>
    /// Interaction logic for MathsEditorControl.xaml
    /// </summary>
    public partial class MathsEditorControl : UserControl
    {

        private Point lastMouseLocation;
        /// <summary>
        /// Used as both the first delay and the interval of the timer, so the caret toggles every
        /// 500 ms.
        /// </summary>
        private int blinkPeriod = 500; // .5 seconds
        Timer timer;
        EquationRoot equationRoot;
        Caret vCaret, hCaret;
        private double rootFontSize = 22;
        private double fontSize = 20;

        public MathsEditorControl()
        {
            InitializeComponent();

            // With fontSize 20 and rootFontSize 22 the factor is 20 × 0.4 / 22 ≈ 0.364, and both
            // carets receive it.
            var factor = (fontSize * 0.4) / rootFontSize;

            vCaret = new Caret(false, factor);
            hCaret = new Caret(true, factor);
            mainGrid.Children.Add(vCaret);
            mainGrid.Children.Add(hCaret);


            equationRoot = new EquationRoot(vCaret, hCaret)
            {
                FontSize = fontSize
            };

            // The callback runs on a thread-pool thread rather than the UI thread, first after 500
            // ms and then every 500 ms; the Unloaded handler disposes the timer.
            timer = new System.Threading.Timer(BlinkCaret, null, blinkPeriod, blinkPeriod);

            this.Loaded += MathsEditorControlLoaded;
            this.Unloaded += MathsEditorControlUnloaded;
            this.TextInput += MathsEditorControlTextInput;
            this.KeyDown += MathsEditorControlKeyDown;
            this.MouseDown += MathsEditorControlMouseDown;
            this.MouseUp += MathsEditorControlMouseUp;
            this.MouseEnter += MathsEditorControlMouseEnter;
        }

        /// <summary>
        /// Empties the editor using key strokes alone: it moves the caret right, then backspaces
        /// until ToLateX reports nothing left.
        /// </summary>
        public void ClearValue()
        {
            // Five Right keys first push the caret towards the end, so the backspaces below have
            // characters on their left to remove.
            for (var i = 0; i < 5; i++)
            {
                ConsumeKey(2);
            }

            // This loop ends only when ToLateX returns empty; when a backspace removes nothing,
            // the caret moves right so characters right of it can be reached.
            while (!string.IsNullOrEmpty(this.ToLateX()))
            {
                var before = this.ToLateX();
                ConsumeKey(0);
                if (this.ToLateX() == before)
                {
                    ConsumeKey(2);
                }
            }
        }

        public byte[] GetImageBytes()
        {
            return this.equationRoot.SaveImageToBytes(".png");
        }

        /// <summary>
        /// Reads only the active row. It returns empty unless the root's active child is a
        /// RowContainer, and the cast expects that container's active child to be an EquationRow.
        /// </summary>
        public string ToLateX()
        {

            string result = string.Empty;
            if (equationRoot.ActiveChild is RowContainer active)
            {
                result = ((EquationRow)active.ActiveChild).ToLateX();
            }

            return result;
        }

        /// <summary>
        /// Key codes are 0 for Backspace, 1 for Left and 2 for Right; any other value does nothing.
        /// Only Backspace is followed by AdjustView.
        /// </summary>
        public void ConsumeKey(int key)
        {
            switch (key)
            {
                case 0:
                    equationRoot.ConsumeKey(Key.Back);
                    AdjustView();
                    break;
                case 1:
                    equationRoot.ConsumeKey(Key.Left);
                    break;
                case 2:
                    equationRoot.ConsumeKey(Key.Right);
                    break;
            }
        }

        public void ConsumeText(string text)
        {
            equationRoot.ConsumeText(text);
            AdjustView();
        }

        /// <summary>
        /// A null command is ignored. For a Super command the caret then steps left: twice when
        /// DefaultValue is set, after that value has been typed, and once otherwise. For example,
        /// DefaultValue "2" types "2" and then sends two Left keys. These Left keys go straight to
        /// the root without AdjustView.
        /// </summary>
        public void HandleUserCommand(CommandDetails commandDetails)
        {
            if (commandDetails != null)
            {
                equationRoot.HandleUserCommand(commandDetails);
                AdjustView();

                if (commandDetails.CommandType == CommandType.Super)
                {
                    if (!string.IsNullOrEmpty(commandDetails.DefaultValue))
                    {
                        this.ConsumeText(commandDetails.DefaultValue);
                        equationRoot.ConsumeKey(Key.Left);
                    }

                    equationRoot.ConsumeKey(Key.Left);
                }
            }
        }

        private void MathsEditorControlMouseEnter(object sender, MouseEventArgs e)
        {
             
        }

        private void MathsEditorControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Takes keyboard focus on release, so KeyDown and TextInput reach this control after a
            // click.
            this.Focus();
        }

        private void MathsEditorControlMouseDown(object? sender, MouseButtonEventArgs e)
        {
            // ConsumeMouseClick reports whether the click changed anything, and a redraw is
            // requested only in that case.
            if (equationRoot.ConsumeMouseClick(Mouse.GetPosition(this)))
            {
                this.InvalidateVisual();
            }

            lastMouseLocation = e.GetPosition(this);
        }

        private void MathsEditorControlKeyDown(object? sender, KeyEventArgs e)
        {
            bool handled = false;
            // Tab is intercepted before the root sees it, and marking it handled keeps WPF from
            // moving focus to the next control.
            if (e.Key == Key.Tab)
            {
                // tabs are always 4 spaces wide
                equationRoot.ConsumeText("    ");
                handled = true;
            }
            else if (equationRoot.ConsumeKey(e.Key))
            {
                handled = true;
            }

            // Only keys the root accepted are marked handled; all other keys keep routing to the
            // parents.
            if (handled)
            {
                e.Handled = true;
                AdjustView();
            }
        }

        private void MathsEditorControlTextInput(object? sender, TextCompositionEventArgs e)
        {
            // A typed slash inserts nothing.
            if (e.Text == "/")
            {
                return;
            }

            // A hyphen-minus is replaced with U+2212 minus sign, the same character the keypad's
            // minus button inserts.
            this.ConsumeText(e.Text.Replace('-', '−'));
        }

        private void MathsEditorControlUnloaded(object sender, RoutedEventArgs e)
        {
            if (timer != null)
            {
                timer.Dispose();
            }
        }

        private void MathsEditorControlLoaded(object sender, RoutedEventArgs e)
        {
           

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Drawing is limited to the visible band. With VerticalOffset 100 and ViewportHeight
            // 300, only rows between 100 and 400 are drawn. If the parent is not a ScrollViewer,
            // this override draws nothing.
            if (Parent is ScrollViewer scrollViewer)
            {
                this.equationRoot.DrawVisibleRows(drawingContext, scrollViewer.VerticalOffset, scrollViewer.ViewportHeight + scrollViewer.VerticalOffset);
            }
        }

        /// <summary>
        /// Works out scroll deltas in steps of 8 horizontally and 10 vertically, so the caret keeps
        /// that margin from the viewport's edges. For example, a right edge of 400 and a caret Left
        /// of 420 run the first loop four times. That gives a delta of 32 and a new edge of 432,
        /// leaving 12 pixels free.
        /// </summary>
        private void AdjustScrollViewer()
        {
            if (Parent is ScrollViewer scrollViewer)
            {
                double scrollOffsetX = scrollViewer.HorizontalOffset;
                double scrollOffsetY = scrollViewer.VerticalOffset;
                double scrollViewerEndX = scrollViewer.ViewportWidth + scrollViewer.HorizontalOffset;
                double scrollViewerEndY = scrollViewer.ViewportHeight + scrollViewer.VerticalOffset;
                double neededScrollDeltaX = 0;
                double neededScrollDeltaY = 0;
                bool caretHandled = false;
                bool verticalCaretHandled = false;

                while (vCaret.Left > scrollViewerEndX - 8)
                {
                    neededScrollDeltaX += 8;
                    scrollViewerEndX += 8;
                    caretHandled = true;
                }
                while (vCaret.VerticalCaretBottom > scrollViewerEndY - 10)
                {
                    neededScrollDeltaY += 10;
                    scrollViewerEndY += 10;
                    verticalCaretHandled = true;
                }
                // The left and top checks stop once the matching right or bottom loop has
                // scrolled. This means the far edge wins when the caret cannot satisfy both
                // margins.
                while (vCaret.Left < scrollOffsetX + 8)
                {
                    if (caretHandled)
                    {
                        break;
                    }

                    neededScrollDeltaX -= 8;
                    scrollOffsetX -= 8;
                }
                while (vCaret.Top < scrollOffsetY + 10)
                {
                    if (verticalCaretHandled)
                    {
                        break;
                    }

                    neededScrollDeltaY -= 10;
                    scrollOffsetY -= 10;
                }

                // Each delta is applied once against the current offset; a zero delta requests the
                // offset the viewer already has.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + neededScrollDeltaX);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + neededScrollDeltaY);
            }
        }

        private void DetermineSize()
        {
            // MinWidth and MinHeight, with 20 extra pixels of height, make the control grow with
            // the equation, so a parent ScrollViewer's extent follows it.
            MinWidth = equationRoot.Width;
            MinHeight = equationRoot.Height + 20;
        }

        /// <summary>
        /// Runs in this order after edits: size first, then scrolling, then a redraw.
        /// </summary>
        private void AdjustView()
        {
            DetermineSize();
            AdjustScrollViewer();
            InvalidateVisual();
        }

        private void BlinkCaret(object? state)
        {
            // Only the vertical caret blinks; the horizontal caret is never toggled here.
            vCaret.ToggleVisibility();
        }

    }
}
