/*
 * Finds $...$ spans in text and turns each into a bitmap through a small recursive parser: Row,
 * Atom, Arg and Command read the formula and build Box values, each carrying its size and a
 * drawing closure. Horizontal, Shift, Fraction, Root and Lined combine boxes, and Draw renders the
 * outermost one into a RenderTargetBitmap. Cached files are named by the MD5 of the formula with
 * dollars and spaces trimmed, so "$x$" and "x" share one file. cacheLock serialises cache writes
 * and reads across threads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuaroDor
{
    /// <summary>
    /// Draws the $...$ formulas of topic text as images with WPF text drawing: fractions stacked, roots,
    /// super- and subscripts raised and lowered, other commands as their symbols or names. Images made ahead
    /// are kept as PNG files under the program folder.
    /// </summary>
    public class LaTeXManager
    {
        /// <summary>
        /// Every formula is laid out at this size in units that equal pixels at 96 dpi; callers
        /// scale the image.
        /// </summary>
        private const double FontSize = 100;
        private static readonly Typeface FormulaFace = new Typeface("Times New Roman");
        private static readonly string CacheDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LaTeX");
        private static readonly object cacheLock = new object();
        /// <summary>
        /// Command names without the backslash mapped to the text drawn for them; spacing commands
        /// become spaces and \! draws nothing. Any other name is drawn as its own letters.
        /// </summary>
        private static readonly Dictionary<string, string> Symbols = new Dictionary<string, string>
        {
            ["times"] = "×", ["div"] = "÷", ["pm"] = "±", ["mp"] = "∓", ["cdot"] = "·", ["neq"] = "≠", ["ne"] = "≠",
            ["leq"] = "≤", ["le"] = "≤", ["geq"] = "≥", ["ge"] = "≥", ["approx"] = "≈", ["equiv"] = "≡", ["infty"] = "∞",
            ["pi"] = "π", ["alpha"] = "α", ["beta"] = "β", ["theta"] = "θ", ["angle"] = "∠", ["triangle"] = "△",
            ["circ"] = "°", ["degree"] = "°", ["because"] = "∵", ["therefore"] = "∴", ["perp"] = "⊥", ["parallel"] = "∥",
            ["in"] = "∈", ["cup"] = "∪", ["cap"] = "∩", ["rightarrow"] = "→", ["Rightarrow"] = "⇒", ["cdots"] = "⋯",
            ["ldots"] = "…", ["dots"] = "…", ["square"] = "□", ["odot"] = "⊙", ["cong"] = "≅", ["sim"] = "∼",
            ["quad"] = "  ", ["qquad"] = "    ", [","] = " ", [";"] = " ", [" "] = " ", ["!"] = "", ["\\"] = " "
        };

        public static LaTeXManager ManagerInstance { get; } = new LaTeXManager();

        /// <summary>
        /// A formula in text: from one $ to the next.
        /// </summary>
        public string Patten => @"\$[^\$]+\$";

        /// <summary>
        /// True when the text holds at least one non-empty span between two dollar signs.
        /// </summary>
        public bool IsLaTeXString(string text) => !string.IsNullOrEmpty(text) && Regex.IsMatch(text, Patten);

        /// <summary>
        /// Returns whole matches, dollars included, with duplicates removed; matches don't overlap,
        /// so "$a$b$c$" gives "$a$" and "$c$".
        /// </summary>
        public List<string> LaTeXStringList(string text) =>
            string.IsNullOrEmpty(text) ? new List<string>() : Regex.Matches(text, Patten).Select(p => p.Value).Distinct().ToList();

        public bool IsLocalLaTeXImage(string latex) => File.Exists(CachePath(latex));

        /// <summary>
        /// Makes the formula's image ahead and keeps it in the local cache. No web service is used: the image
        /// is drawn here, on a thread of its own when the caller's thread can't run WPF drawing.
        /// </summary>
        public void ConvertToImageByWeb(string latex)
        {
            OnStaThread(() =>
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(Draw(latex, Brushes.Black)));
                // The lock keeps a reader in GetImageSource from loading a half-written file; an
                // existing file is overwritten.
                lock (cacheLock)
                {
                    Directory.CreateDirectory(CacheDirectory);
                    using var file = File.Create(CachePath(latex));
                    encoder.Save(file);
                }
            });
        }

        /// <summary>
        /// The formula's image: the cached one when no color is asked and one exists, else drawn now. The flag
        /// is true when the image is taller than one line (a fraction), so the caller sizes it from its pixel
        /// height; a one-line image is drawn so that both sizings give the same height.
        /// </summary>
        public (BitmapSource, bool) GetImageSource(string latex, string color = "")
        {
            BitmapSource image = null;
            if (string.IsNullOrEmpty(color))
            {
                lock (cacheLock)
                {
                    if (IsLocalLaTeXImage(latex))
                    {
                        var cached = new BitmapImage();
                        cached.BeginInit();
                        // OnLoad reads the whole file at once so it isn't held open,
                        // IgnoreImageCache avoids reusing an older decoded image from the same
                        // path, and Freeze lets the image be used on other threads.
                        cached.CacheOption = BitmapCacheOption.OnLoad;
                        cached.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                        cached.UriSource = new Uri(CachePath(latex));
                        cached.EndInit();
                        cached.Freeze();
                        image = cached;
                    }
                }
            }
            if (image == null)
            {
                // The color is parsed by ColorConverter, e.g. "Red" or "#FF0000"; an unparsable
                // string throws. Colored images are never read from or written to the cache.
                var brush = string.IsNullOrEmpty(color) ? Brushes.Black : new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
                brush.Freeze();
                image = Draw(latex, brush);
            }
            var line = Text("0", FontSize, Brushes.Black);
            // The threshold is 1.3 times a one-line image's height: the height of "0" plus the two
            // paddings Draw adds. A plain formula comes out at about that base height, while a
            // stacked fraction exceeds it.
            return (image, image.PixelHeight > (line.Ascent + line.Descent + FontSize * 0.2) * 1.3);
        }

        /// <summary>
        /// "$x^2$" gives "x^2"; null gives an empty string.
        /// </summary>
        private static string Formula(string latex) => (latex ?? "").Trim().Trim('$').Trim();

        private static string CachePath(string latex) =>
            Path.Combine(CacheDirectory, Formula(latex).MD5EncryptString() + ".png");

        /// <summary>
        /// Runs the action inline when already on an STA thread; otherwise runs it on a new STA
        /// thread, waits for it, and rethrows any exception with its original stack trace.
        /// </summary>
        private static void OnStaThread(Action action)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                action();
                return;
            }
            Exception error = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static BitmapSource Draw(string latex, Brush brush)
        {
            var formula = Formula(latex);
            var i = 0;
            // '\0' as the closing character makes Row read to the end of the formula.
            var row = Row(formula, ref i, FontSize, brush, '\0');
            // At least one text line high, so one-line formulas all come out the same height.
            var line = Text("0", FontSize, brush);
            // pad is 10 units on each side; ascent and descent are at least one text line's, so
            // short formulas are not clipped shorter than a line.
            double pad = FontSize * 0.1, ascent = Math.Max(row.Ascent, line.Ascent), descent = Math.Max(row.Descent, line.Descent);
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
                row.Draw(dc, pad, pad + ascent);
            // Sizes are rounded up so no part of the drawing is cut off.
            var bitmap = new RenderTargetBitmap((int)Math.Ceiling(row.Width + 2 * pad), (int)Math.Ceiling(ascent + descent + 2 * pad), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// A laid-out piece: width, height above and below the baseline, and how to draw it at (x, baseline).
        /// </summary>
        private sealed class Box
        {
            /// <summary>
            /// Ascent and Descent are measured up and down from the baseline, both usually
            /// positive.
            /// </summary>
            public double Width, Ascent, Descent;
            public Action<DrawingContext, double, double> Draw = (dc, x, y) => { };
        }

        /// <summary>
        /// Collects atoms until the closing character or the end of the string, then consumes the
        /// closer if present, so a missing closing brace is tolerated.
        /// </summary>
        private static Box Row(string s, ref int i, double size, Brush brush, char close)
        {
            var items = new List<Box>();
            while (i < s.Length && s[i] != close)
            {
                var item = Atom(s, ref i, size, brush);
                if (item != null)
                    items.Add(item);
            }
            if (i < s.Length)
                i++;
            return Horizontal(items);
        }

        private static Box Atom(string s, ref int i, double size, Brush brush)
        {
            var c = s[i++];
            switch (c)
            {
                case '{': return Row(s, ref i, size, brush, '}');
                // Superscript: one argument at 0.6 size raised by 0.4 size (a negative shift moves
                // up); at size 100 the script is 60 and raised 40. Subscripts are lowered by 0.2
                // size.
                case '^': return Shift(Arg(s, ref i, size * 0.6, brush), -size * 0.4);
                case '_': return Shift(Arg(s, ref i, size * 0.6, brush), size * 0.2);
                case '\\': return Command(s, ref i, size, brush);
                // Spaces, alignment ampersands and stray dollars draw nothing.
                case ' ': case '&': case '$': return null;
                default: return Text(c.ToString(), size, brush);
            }
        }

        private static Box Arg(string s, ref int i, double size, Brush brush)
        {
            while (i < s.Length && s[i] == ' ')
                i++;
            // Skips spaces, then reads a single atom, a character or a braced group, so "x^23"
            // raises only the 2. At the end of the string, or for an atom that draws nothing, an
            // empty box is used.
            return (i < s.Length ? Atom(s, ref i, size, brush) : null) ?? new Box();
        }

        private static Box Command(string s, ref int i, double size, Brush brush)
        {
            var start = i;
            // The name is a run of letters; with none, it is the single next character, so "\{"
            // gives the name "{", which draws as "{".
            while (i < s.Length && char.IsLetter(s[i]))
                i++;
            if (i == start && i < s.Length)
                i++;
            var name = s.Substring(start, i - start);
            switch (name)
            {
                case "frac": case "dfrac": case "tfrac":
                    // Both arguments are read at 0.85 size; the bar's spacing uses the full size.
                    return Fraction(Arg(s, ref i, size * 0.85, brush), Arg(s, ref i, size * 0.85, brush), size, brush);
                case "sqrt":
                    Box index = null;
                    if (i < s.Length && s[i] == '[')
                    {
                        i++;
                        // The index is read up to ']' at half size, raised by 0.35 size and drawn
                        // left of the root sign.
                        index = Shift(Row(s, ref i, size * 0.5, brush, ']'), -size * 0.35);
                    }
                    var root = Root(Arg(s, ref i, size, brush), size, brush);
                    return index == null ? root : Horizontal(new List<Box> { index, root });
                case "overline": case "underline":
                    return Lined(Arg(s, ref i, size, brush), size, brush, name == "overline");
                case "text": case "mathrm": case "textrm": case "mbox":
                    // The argument goes through the same parser, so spaces inside it are dropped.
                    return Arg(s, ref i, size, brush);
                case "left": case "right":
                    // A following "." after \left or \right is consumed; any other delimiter is
                    // drawn as an ordinary atom next.
                    if (i < s.Length && s[i] == '.')
                        i++;
                    return null;
                default:
                    // An unknown command draws its own name.
                    return Text(Symbols.TryGetValue(name, out var symbol) ? symbol : name, size, brush);
            }
        }

        private static Box Text(string text, double size, Brush brush)
        {
            var ft = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, FormulaFace, size, brush, 1.0);
            return new Box
            {
                Width = ft.WidthIncludingTrailingWhitespace,
                Ascent = ft.Baseline,
                Descent = ft.Height - ft.Baseline,
                Draw = (dc, x, y) => dc.DrawText(ft, new Point(x, y - ft.Baseline))
            };
        }

        /// <summary>
        /// An empty list gives a box of zero width and height.
        /// </summary>
        private static Box Horizontal(List<Box> items) => new Box
        {
            Width = items.Sum(p => p.Width),
            Ascent = items.Select(p => p.Ascent).DefaultIfEmpty(0).Max(),
            Descent = items.Select(p => p.Descent).DefaultIfEmpty(0).Max(),
            Draw = (dc, x, y) =>
            {
                foreach (var item in items)
                {
                    item.Draw(dc, x, y);
                    x += item.Width;
                }
            }
        };

        /// <summary>
        /// A positive dy moves the content down; ascent and descent shift with it, so dy = -40 adds
        /// 40 to Ascent and takes 40 from Descent.
        /// </summary>
        private static Box Shift(Box inner, double dy) => new Box
        {
            Width = inner.Width,
            Ascent = inner.Ascent - dy,
            Descent = inner.Descent + dy,
            Draw = (dc, x, y) => inner.Draw(dc, x, y + dy)
        };

        private static Box Fraction(Box num, Box den, double size, Brush brush)
        {
            // At size 100: axis 30, bar thickness 5, gap 10, and 20 of width beyond the wider
            // part.
            double axis = size * 0.3, t = size * 0.05, gap = size * 0.1, width = Math.Max(num.Width, den.Width) + size * 0.2;
            return new Box
            {
                Width = width,
                Ascent = axis + t / 2 + gap + num.Ascent + num.Descent,
                Descent = den.Ascent + den.Descent + gap + t / 2 - axis,
                Draw = (dc, x, y) =>
                {
                    // The numerator's bottom sits gap above the bar and the denominator's top gap
                    // below it, both centred in the width.
                    num.Draw(dc, x + (width - num.Width) / 2, y - axis - t / 2 - gap - num.Descent);
                    den.Draw(dc, x + (width - den.Width) / 2, y - axis + t / 2 + gap + den.Ascent);
                    // The bar is inset by 5 percent of the size at each end.
                    dc.DrawRectangle(brush, null, new Rect(x + size * 0.05, y - axis - t / 2, width - size * 0.1, t));
                }
            };
        }

        private static Box Root(Box inner, double size, Brush brush)
        {
            double t = size * 0.05, gap = size * 0.1, sign = size * 0.5;
            var pen = new Pen(brush, t);
            pen.Freeze();
            return new Box
            {
                Width = sign + inner.Width + size * 0.1,
                Ascent = inner.Ascent + gap + t,
                Descent = inner.Descent,
                Draw = (dc, x, y) =>
                {
                    double top = y - inner.Ascent - gap - t / 2, bottom = y + inner.Descent;
                    // The short stroke starts 40 percent of the sign's height up from the bottom
                    // and meets the long stroke at 0.4 of the sign's width.
                    dc.DrawLine(pen, new Point(x, bottom - (bottom - top) * 0.4), new Point(x + sign * 0.4, bottom));
                    dc.DrawLine(pen, new Point(x + sign * 0.4, bottom), new Point(x + sign, top));
                    dc.DrawLine(pen, new Point(x + sign, top), new Point(x + sign + inner.Width + size * 0.1, top));
                    inner.Draw(dc, x + sign, y);
                }
            };
        }

        private static Box Lined(Box inner, double size, Brush brush, bool over)
        {
            double t = size * 0.05, gap = size * 0.08;
            return new Box
            {
                Width = inner.Width,
                Ascent = inner.Ascent + (over ? gap + t : 0),
                Descent = inner.Descent + (over ? 0 : gap + t),
                Draw = (dc, x, y) =>
                {
                    inner.Draw(dc, x, y);
                    // The rule lies gap above the content's top for an overline, or gap below its
                    // bottom for an underline.
                    dc.DrawRectangle(brush, null, new Rect(x, over ? y - inner.Ascent - gap - t : y + inner.Descent + gap, inner.Width, t));
                }
            };
        }
    }
}
