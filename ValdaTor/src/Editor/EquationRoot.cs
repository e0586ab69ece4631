/*
 * Editing state is the current row plus an insert index into its Items. Keys, clicks, typed text
 * and toolbar commands each change the tree or that position, then Layout measures and arranges
 * the whole line from the top row and places both carets from the current row. The top row, held
 * by RowContainer, has no Owner, which is where caret movement and Backspace stop climbing.
 * Compound nodes are inserted at the caret, which then moves into one of their slots. Saving draws
 * the laid-out line onto a white bitmap and returns PNG bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Editor
{
    /// <summary>What an editor button asks for: a command, its parameter, the text to insert and a value typed after it.</summary>
    public class CommandDetails
    {
        public CommandType CommandType { get; set; }

        public object CommandParam { get; set; }

        public string UnicodeString { get; set; }

        public string DefaultValue { get; set; }
    }

    /// <summary>Holds the editor's line.</summary>
    public class RowContainer
    {
        public EquationRow ActiveChild { get; } = new EquationRow();
    }

    /// <summary>
    /// The equation being edited: the caret is a row and an index in it; every edit lays the tree out again
    /// and places the two carets.
    /// </summary>
    public class EquationRoot
    {
        /// <summary>
        /// Padding around the line on every side; Layout adds it twice to both Width and Height.
        /// </summary>
        private const double margin = 5;
        private readonly Caret vCaret, hCaret;
        private readonly RowContainer container = new RowContainer();
        private EquationRow row;
        /// <summary>
        /// Ranges from 0 to row.Items.Count; equal to Count means the caret sits after the last
        /// item of the row.
        /// </summary>
        private int index;
        private double fontSize = 20;

        public EquationRoot(Caret vCaret, Caret hCaret)
        {
            this.vCaret = vCaret;
            this.hCaret = hCaret;
            row = container.ActiveChild;
            Layout();
        }

        public RowContainer ActiveChild => container;

        public double FontSize
        {
            get => fontSize;
            set
            {
                fontSize = value;
                Layout();
            }
        }

        public double Width { get; private set; }

        public double Height { get; private set; }

        /// <summary>
        /// Returns true only when the key moved the caret or changed the tree, and only then is the
        /// layout redone; any other key returns false so the caller can handle it.
        /// </summary>
        public bool ConsumeKey(Key key)
        {
            var done = key switch
            {
                Key.Left => MoveLeft(),
                Key.Right => MoveRight(),
                Key.Back => Backspace(),
                Key.Delete => DeleteNext(),
                _ => false
            };
            if (done)
            {
                Layout();
            }

            return done;
        }

        /// <summary>
        /// Uses the positions from the previous Layout. HitRow picks the deepest slot containing
        /// the point, and the index counts items whose horizontal midpoint lies left of the click;
        /// for items spanning 5 to 15 and 15 to 25 and a click at x = 18, only the first midpoint
        /// (10) counts, so index is 1.
        /// </summary>
        public bool ConsumeMouseClick(Point point)
        {
            row = HitRow(container.ActiveChild, point);
            index = row.Items.Count(i => i.Left + i.Width / 2 < point.X);
            Layout();
            return true;
        }

        public void ConsumeText(string text)
        {
            // Control characters are dropped; each remaining character becomes its own
            // TextEquation, and advancing index after each insert keeps them in typed order.
            foreach (var c in text.Where(c => !char.IsControl(c)))
            {
                row.Insert(index++, new TextEquation(c.ToString()));
            }

            Layout();
        }

        public void HandleUserCommand(CommandDetails commandDetails)
        {
            EquationBase node;
            switch (commandDetails.CommandType)
            {
                case CommandType.Text:
                    // A null string is treated as empty, so only a re-layout happens.
                    ConsumeText(commandDetails.UnicodeString ?? string.Empty);
                    return;
                case CommandType.SquareRoot:
                case CommandType.nRoot:
                    node = new RootEquation(commandDetails.CommandType == CommandType.nRoot);
                    break;
                case CommandType.DivRegular:
                    node = new FractionEquation();
                    break;
                case CommandType.Super:
                    node = new SuperEquation();
                    break;
                case CommandType.LeftRightBracket:
                    // CommandParam must be an array of at least two BracketSignType values: the
                    // left sign, then the right sign.
                    var signs = (BracketSignType[])commandDetails.CommandParam;
                    node = new BracketEquation(signs[0], signs[1]);
                    break;
                default:
                    return;
            }

            // The caret moves into a slot of the new node at index 0: the last slot (exponent) for
            // SuperEquation, otherwise Rows[0], which for an n-th root is the index slot.
            row.Insert(index, node);
            row = node is SuperEquation ? node.Rows[node.Rows.Count - 1] : node.Rows[0];
            index = 0;
            Layout();
        }

        /// <summary>
        /// Draws only the top line, and only when its vertical span overlaps the range from top to
        /// bottom.
        /// </summary>
        public void DrawVisibleRows(DrawingContext drawingContext, double top, double bottom)
        {
            var line = container.ActiveChild;
            if (line.Top <= bottom && line.Top + line.Height >= top)
            {
                line.Draw(drawingContext);
            }
        }

        /// <summary>
        /// Sizes come from the last Layout; at 96 dpi one pixel equals one unit, so the bitmap is
        /// Width by Height rounded up.
        /// </summary>
        public byte[] SaveImageToBytes(string extension)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, Width, Height));
                container.ActiveChild.Draw(dc);
            }

            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(Width), (int)Math.Ceiling(Height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            // The one caller asks for ".png".
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using var stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Steps over a plain item, or enters the first slot of a compound item at its start. At
        /// the end of a slot it goes to the owner's next slot, or leaves the owner to just after it
        /// in the parent row. Returns false only at the end of the top line.
        /// </summary>
        private bool MoveRight()
        {
            if (index < row.Items.Count)
            {
                var item = row.Items[index];
                if (item.Rows.Count > 0)
                {
                    row = item.Rows[0];
                    index = 0;
                }
                else
                {
                    index++;
                }

                return true;
            }

            if (row.Owner == null)
            {
                return false;
            }

            var owner = row.Owner;
            var slot = owner.Rows.IndexOf(row);
            if (slot + 1 < owner.Rows.Count)
            {
                row = owner.Rows[slot + 1];
                index = 0;
            }
            else
            {
                row = owner.ParentRow;
                index = row.Items.IndexOf(owner) + 1;
            }

            return true;
        }

        /// <summary>
        /// Mirrors MoveRight: enters a compound item's last slot at its end, and at the start of a
        /// slot goes to the previous slot's end or to just before the owner in the parent row.
        /// </summary>
        private bool MoveLeft()
        {
            if (index > 0)
            {
                var item = row.Items[index - 1];
                if (item.Rows.Count > 0)
                {
                    row = item.Rows[item.Rows.Count - 1];
                    index = row.Items.Count;
                }
                else
                {
                    index--;
                }

                return true;
            }

            if (row.Owner == null)
            {
                return false;
            }

            var owner = row.Owner;
            var slot = owner.Rows.IndexOf(row);
            if (slot > 0)
            {
                row = owner.Rows[slot - 1];
                index = row.Items.Count;
            }
            else
            {
                row = owner.ParentRow;
                index = row.Items.IndexOf(owner);
            }

            return true;
        }

        /// <summary>
        /// Deletes the node before the caret; a compound node that still has content is entered first.
        /// At the start of a slot the compound node is undone, its slots' content staying in place.
        /// At the start of the line it deletes forward, so repeated backspaces always empty the line.
        /// </summary>
        private bool Backspace()
        {
            if (index > 0)
            {
                var item = row.Items[index - 1];
                // A compound node with any non-empty slot is entered instead of deleted; a plain
                // item or a compound node whose slots are all empty is removed.
                if (item.Rows.Any(r => r.Items.Count > 0))
                {
                    return MoveLeft();
                }

                row.Items.RemoveAt(--index);
                return true;
            }

            if (row.Owner == null)
            {
                // At the start of the top line there is nothing before the caret.
                return DeleteNext();
            }

            var owner = row.Owner;
            var parent = owner.ParentRow;
            var at = parent.Items.IndexOf(owner);
            // Example: parent [a, F, b] where F is a fraction with slots [x] and [y], caret at the
            // start of the denominator. at is 1, F is removed, contents are [x, y], caretAt is 1 +
            // 1 = 2, and inserting gives [a, x, y, b] with the caret between x and y. Insert also
            // sets each moved item's ParentRow to the parent.
            parent.Items.RemoveAt(at);
            var contents = owner.Rows.SelectMany(r => r.Items).ToList();
            var caretAt = at + owner.Rows.TakeWhile(r => r != row).Sum(r => r.Items.Count);
            contents.ForEach(i => parent.Insert(at++, i));
            row = parent;
            index = caretAt;
            return true;
        }

        /// <summary>
        /// Removes the item after the caret whole, compound or not; returns false at the end of the
        /// row.
        /// </summary>
        private bool DeleteNext()
        {
            if (index >= row.Items.Count)
            {
                return false;
            }

            row.Items.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// Among the slots of the row's direct items, the first whose bounds from the last layout
        /// contain the point is searched in turn; when none does, this row is the hit.
        /// </summary>
        private static EquationRow HitRow(EquationRow line, Point point)
        {
            var inner = line.Items.SelectMany(i => i.Rows).FirstOrDefault(r => r.Bounds.Contains(point));
            return inner == null ? line : HitRow(inner, point);
        }

        private void Layout()
        {
            var line = container.ActiveChild;
            line.Measure(fontSize);
            // The baseline is placed one ascent below the margin, so the line's top sits exactly
            // at the margin.
            line.Arrange(margin, margin + line.Ascent);
            Width = line.Width + 2 * margin;
            Height = line.Height + 2 * margin;
            // The caret goes at the left edge of the item after it; at the end of a non-empty row,
            // at the row's right edge; in an empty row, one unit inside the placeholder box.
            var x = index < row.Items.Count ? row.Items[index].Left : row.Items.Count > 0 ? row.Left + row.Width : row.Left + 1;
            vCaret.Place(x, row.Top, row.Height);
            // The horizontal caret underlines the whole current row, just below its bottom.
            hCaret.Place(row.Left, row.Top + row.Height, row.Width);
        }
    }
}
