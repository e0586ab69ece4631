/*
 * Builds the equation as a tree of boxes handled in three passes: Measure sets Width, Ascent and
 * Descent bottom-up, Arrange then sets Left and Top top-down from a baseline, and Draw paints at
 * those positions. Measure must run before Arrange and Draw, since both read the sizes and leaf
 * nodes draw the FormattedText that Measure creates. Compound nodes own EquationRow slots made by
 * AddRow, which sets the slot's Owner, and rows hold items whose ParentRow is set by Insert. Slots
 * can be measured at a scaled font size, and ToLateX turns the tree into LaTeX text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Editor
{
    /// <summary>
    /// A box of the equation tree: measured (width, ascent and descent around the baseline), then placed and drawn.
    /// Compound nodes hold their slots in Rows.
    /// </summary>
    public abstract class EquationBase
    {
        /// <summary>
        /// Set by EquationRow.Insert; the editor uses it to find the row a node sits in.
        /// </summary>
        public EquationRow ParentRow { get; set; }

        /// <summary>
        /// Empty for leaf nodes; the editor treats a non-zero count as a node the caret can enter.
        /// </summary>
        public List<EquationRow> Rows { get; } = new List<EquationRow>();

        public double Left { get; protected set; }

        public double Top { get; protected set; }

        public double Width { get; protected set; }

        public double Ascent { get; protected set; }

        public double Descent { get; protected set; }

        public double Height => Ascent + Descent;

        public Rect Bounds => new Rect(Left, Top, Width, Height);

        /// <summary>
        /// The size from the last Measure; LinePen derives its width from it.
        /// </summary>
        protected double fontSize;

        public abstract void Measure(double fontSize);

        /// <summary>
        /// Top is derived as baseline minus Ascent; overrides call this first and then place their
        /// slots relative to it.
        /// </summary>
        public virtual void Arrange(double left, double baseline)
        {
            Left = left;
            Top = baseline - Ascent;
        }

        public virtual void Draw(DrawingContext dc)
        {
            Rows.ForEach(r => r.Draw(dc));
        }

        public abstract string ToLateX();

        protected EquationRow AddRow()
        {
            var row = new EquationRow { Owner = this };
            Rows.Add(row);
            return row;
        }

        /// <summary>
        /// A new pen on each access, fontSize / 20 wide but at least 1: size 20 gives 1, size 40
        /// gives 2.
        /// </summary>
        protected Pen LinePen => new Pen(Brushes.Black, Math.Max(1, fontSize / 20));

        internal static FormattedText Text(string text, double size)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), size, Brushes.Black, 1.0);
        }

        /// <summary>Joins two LaTeX pieces, with a space where a command name would run into a letter.</summary>
        internal static string Join(string a, string b)
        {
            // A space is added only when a ends in a backslash and letters and b starts with a
            // letter: "\pi" with "r" gives "\pi r", while "\pi" with "2" gives "\pi2".
            return a + (b.Length > 0 && char.IsLetter(b[0]) && Regex.IsMatch(a, @"\\[a-zA-Z]+$") ? " " : "") + b;
        }
    }

    /// <summary>A horizontal run of nodes; the slots of compound nodes and the top line are rows.</summary>
    public class EquationRow : EquationBase
    {
        public EquationBase Owner { get; set; }

        public List<EquationBase> Items { get; } = new List<EquationBase>();

        /// <summary>
        /// An empty row gets a placeholder size so the slot stays visible and clickable; at font
        /// size 20 that is 12 wide, 15 above and 4 below the baseline.
        /// </summary>
        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            Items.ForEach(i => i.Measure(fontSize));
            Width = Items.Count == 0 ? fontSize * 0.6 : Items.Sum(i => i.Width);
            Ascent = Items.Count == 0 ? fontSize * 0.75 : Items.Max(i => i.Ascent);
            Descent = Items.Count == 0 ? fontSize * 0.2 : Items.Max(i => i.Descent);
        }

        public override void Arrange(double left, double baseline)
        {
            base.Arrange(left, baseline);
            // Every item shares the row's baseline and they are laid left to right with no gaps.
            foreach (var item in Items)
            {
                item.Arrange(left, baseline);
                left += item.Width;
            }
        }

        public override void Draw(DrawingContext dc)
        {
            Items.ForEach(i => i.Draw(dc));
            // The dashed box marks only empty slots; an empty top line draws nothing.
            if (Items.Count == 0 && Owner != null)
            {
                dc.DrawRectangle(null, new Pen(Brushes.Gray, 1) { DashStyle = DashStyles.Dash }, Bounds);
            }
        }

        public void Insert(int index, EquationBase item)
        {
            item.ParentRow = this;
            Items.Insert(index, item);
        }

        public override string ToLateX()
        {
            // Items are joined in order through Join, so a command name never runs into a
            // following letter.
            return Items.Aggregate(string.Empty, (s, i) => Join(s, i.ToLateX()));
        }
    }

    /// <summary>One typed character or symbol.</summary>
    public class TextEquation : EquationBase
    {
        /// <summary>
        /// Characters with a LaTeX spelling; any other text is emitted as it is.
        /// </summary>
        private static readonly Dictionary<string, string> latexNames = new Dictionary<string, string>
        {
            ["−"] = "-", ["±"] = @"\pm", ["π"] = @"\pi", ["⩽"] = @"\le", ["⩾"] = @"\ge", ["×"] = @"\times", ["÷"] = @"\div", ["{"] = @"\{", ["}"] = @"\}"
        };

        private readonly string text;
        private FormattedText formatted;

        public TextEquation(string text)
        {
            this.text = text;
        }

        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            formatted = Text(text, fontSize);
            // Ascent is the text's baseline offset and Descent the rest of its height below it.
            Width = formatted.WidthIncludingTrailingWhitespace;
            Ascent = formatted.Baseline;
            Descent = formatted.Height - formatted.Baseline;
        }

        public override void Draw(DrawingContext dc)
        {
            dc.DrawText(formatted, new Point(Left, Top));
        }

        public override string ToLateX()
        {
            return latexNames.TryGetValue(text, out var name) ? name : text;
        }
    }

    /// <summary>Numerator over denominator.</summary>
    public class FractionEquation : EquationBase
    {
        /// <summary>
        /// gap is the spacing around the bar; axis is the height of the bar above the baseline.
        /// </summary>
        private double gap, axis;

        public FractionEquation()
        {
            AddRow();
            AddRow();
        }

        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            Rows.ForEach(r => r.Measure(fontSize));
            gap = fontSize * 0.15;
            axis = fontSize * 0.3;
            // Example at font size 20 with two empty slots (height 19 each): gap is 3, axis 6,
            // Ascent is 6 + 3 + 19 = 28 and Descent 3 - 6 + 19 = 16.
            Width = Math.Max(Rows[0].Width, Rows[1].Width) + 2 * gap;
            Ascent = axis + gap + Rows[0].Height;
            Descent = gap - axis + Rows[1].Height;
        }

        public override void Arrange(double left, double baseline)
        {
            base.Arrange(left, baseline);
            // The numerator's top aligns with the node's top, so its bottom lies gap above the
            // bar; the denominator's top is placed gap below the bar.
            Rows[0].Arrange(left + (Width - Rows[0].Width) / 2, Top + Rows[0].Ascent);
            Rows[1].Arrange(left + (Width - Rows[1].Width) / 2, baseline - axis + gap + Rows[1].Ascent);
        }

        public override void Draw(DrawingContext dc)
        {
            base.Draw(dc);
            // The bar sits at axis above the baseline and is inset by half a gap at each end.
            dc.DrawLine(LinePen, new Point(Left + gap / 2, Top + Ascent - axis), new Point(Left + Width - gap / 2, Top + Ascent - axis));
        }

        public override string ToLateX()
        {
            return $@"\frac{{{Rows[0].ToLateX()}}}{{{Rows[1].ToLateX()}}}";
        }
    }

    /// <summary>A base slot with an exponent slot; the command puts the caret in the exponent.</summary>
    public class SuperEquation : EquationBase
    {
        private double shift;

        public SuperEquation()
        {
            AddRow();
            AddRow();
        }

        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            Rows[0].Measure(fontSize);
            // The exponent is measured at 0.7 of the font size.
            Rows[1].Measure(fontSize * 0.7);
            // Raises the exponent's baseline by at least 0.4 of the font size, more for a tall
            // base; at size 20 with an empty base (ascent 15) both terms give 8.
            shift = Math.Max(fontSize * 0.4, Rows[0].Ascent - fontSize * 0.35);
            Width = Rows[0].Width + Rows[1].Width;
            Ascent = Math.Max(Rows[0].Ascent, shift + Rows[1].Ascent);
            // The exponent's descent counts only where it reaches below the base after being
            // raised.
            Descent = Math.Max(Rows[0].Descent, Rows[1].Descent - shift);
        }

        public override void Arrange(double left, double baseline)
        {
            base.Arrange(left, baseline);
            Rows[0].Arrange(left, baseline);
            Rows[1].Arrange(left + Rows[0].Width, baseline - shift);
        }

        public override string ToLateX()
        {
            var b = Rows[0].ToLateX();
            // The base is braced unless it has exactly one item: base x gives x^{2}, base xy gives
            // {xy}^{2}.
            return $"{(Rows[0].Items.Count == 1 ? b : "{" + b + "}")}^{{{Rows[1].ToLateX()}}}";
        }
    }

    /// <summary>Square root (radicand) or n-th root (index, radicand).</summary>
    public class RootEquation : EquationBase
    {
        private double gap, signWidth, indexWidth;

        /// <summary>
        /// The index slot is added first, so it is Rows[0] and the radicand is always the last row.
        /// </summary>
        public RootEquation(bool hasIndex)
        {
            if (hasIndex)
            {
                AddRow();
            }

            AddRow();
        }

        private EquationRow Radicand => Rows[Rows.Count - 1];

        private EquationRow Index => Rows.Count > 1 ? Rows[0] : null;

        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            Radicand.Measure(fontSize);
            Index?.Measure(fontSize * 0.6);
            gap = fontSize * 0.15;
            signWidth = fontSize * 0.55;
            // Only the part of the index wider than half the sign adds width; at size 20 the sign
            // is 11 wide, so an index 8 wide adds 8 - 5.5 = 2.5.
            indexWidth = Index == null ? 0 : Math.Max(0, Index.Width - signWidth * 0.5);
            Width = indexWidth + signWidth + Radicand.Width + gap;
            // Extra height is added only where the index is taller than half the radicand's
            // ascent.
            Ascent = Radicand.Ascent + 2 * gap + (Index == null ? 0 : Math.Max(0, Index.Height - Radicand.Ascent * 0.5));
            Descent = Radicand.Descent;
        }

        public override void Arrange(double left, double baseline)
        {
            base.Arrange(left, baseline);
            // The index's top aligns with the node's top, above the left part of the sign.
            Index?.Arrange(left, Top + Index.Ascent);
            Radicand.Arrange(left + indexWidth + signWidth, baseline);
        }

        public override void Draw(DrawingContext dc)
        {
            base.Draw(dc);
            // The sign is a short stroke from 0.3 of the radicand's ascent above the baseline down
            // to the bottom, a long stroke up to the top at the sign's width, then the bar over
            // the radicand to the right edge, gap above the radicand.
            double x = Left + indexWidth, baseline = Top + Ascent, top = baseline - Radicand.Ascent - gap;
            var pen = LinePen;
            dc.DrawLine(pen, new Point(x, baseline - Radicand.Ascent * 0.3), new Point(x + signWidth * 0.4, baseline + Descent));
            dc.DrawLine(pen, new Point(x + signWidth * 0.4, baseline + Descent), new Point(x + signWidth, top));
            dc.DrawLine(pen, new Point(x + signWidth, top), new Point(Left + Width, top));
        }

        public override string ToLateX()
        {
            return Index == null ? $@"\sqrt{{{Radicand.ToLateX()}}}" : $@"\sqrt[{Index.ToLateX()}]{{{Radicand.ToLateX()}}}";
        }
    }

    /// <summary>Content between a left and a right bracket sign, sized to the content.</summary>
    public class BracketEquation : EquationBase
    {
        // Indexed by BracketSignType.
        private static readonly string[] glyphs = { "(", ")", "{", "}", "[", "]", "⟨", "⟩", "|", "|", "⟦", "⟧", "‖", "‖", "⌈", "⌉", "⌊", "⌋" };
        /// <summary>
        /// Must keep the same order and length as glyphs, since the same sign values index both
        /// arrays.
        /// </summary>
        private static readonly string[] latex = { "(", ")", @"\{", @"\}", "[", "]", @"\langle", @"\rangle", "|", "|", @"[\![", @"]\!]", @"\|", @"\|", @"\lceil", @"\rceil", @"\lfloor", @"\rfloor" };

        private readonly BracketSignType leftSign, rightSign;
        private FormattedText leftText, rightText;
        private double center;

        public BracketEquation(BracketSignType leftSign, BracketSignType rightSign)
        {
            this.leftSign = leftSign;
            this.rightSign = rightSign;
            AddRow();
        }

        public override void Measure(double fontSize)
        {
            this.fontSize = fontSize;
            var content = Rows[0];
            content.Measure(fontSize);
            // The bracket glyphs grow to 0.9 of the content's height but are never smaller than
            // the font size.
            var size = Math.Max(fontSize, content.Height * 0.9);
            leftText = Text(glyphs[(int)leftSign], size);
            rightText = Text(glyphs[(int)rightSign], size);
            // The content's vertical midpoint measured above the baseline; both glyphs are centred
            // on it.
            center = (content.Ascent - content.Descent) / 2;
            Width = leftText.WidthIncludingTrailingWhitespace + content.Width + rightText.WidthIncludingTrailingWhitespace;
            // The node is as tall as the larger of the content and the glyph centred on the
            // content.
            Ascent = Math.Max(content.Ascent, leftText.Height / 2 + center);
            Descent = Math.Max(content.Descent, leftText.Height / 2 - center);
        }

        public override void Arrange(double left, double baseline)
        {
            base.Arrange(left, baseline);
            Rows[0].Arrange(left + leftText.WidthIncludingTrailingWhitespace, baseline);
        }

        public override void Draw(DrawingContext dc)
        {
            base.Draw(dc);
            // Puts the glyph's top half its height above the content's midpoint, so the glyph is
            // centred on the content.
            var glyphTop = Top + Ascent - center - leftText.Height / 2;
            dc.DrawText(leftText, new Point(Left, glyphTop));
            dc.DrawText(rightText, new Point(Left + Width - rightText.WidthIncludingTrailingWhitespace, glyphTop));
        }

        public override string ToLateX()
        {
            // Join adds a space where a name like \langle would run into a following letter.
            return Join(Join(latex[(int)leftSign], Rows[0].ToLateX()), latex[(int)rightSign]);
        }
    }
}
