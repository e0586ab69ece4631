/*
 * Renders text into the inner TextBlock tbText as a series of Runs, styled in one of two ways.
 * HighLightText is parsed for inline markers that make spans underlined, bold, or both.
 * TextOperate supplies coloured and optionally bold spans: either positions within Text, or
 * standalone fragments when Text is empty. The Loaded handler binds font size, foreground,
 * alignment and line height from the control to tbText. It then renders TextOperate if it has
 * entries, otherwise plain Text.
 */
using Caliburn.Micro;
using QuaroDor;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace RalriRel
{
	public partial class SolnoRoSpecialTextBlock : UserControl
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text",
			typeof(string),
			typeof(SolnoRoSpecialTextBlock),
			new PropertyMetadata(null));

		public static readonly DependencyProperty TextOperateProperty =
		DependencyProperty.Register("TextOperate",
		typeof(IEnumerable<TextOperateInfo>),
		typeof(SolnoRoSpecialTextBlock),
		new PropertyMetadata(null, OnTextOperateChanged));

		public static readonly DependencyProperty TextAlignmentProperty =
			DependencyProperty.Register("TextAlignment",
			typeof(TextAlignment),
			typeof(SolnoRoSpecialTextBlock),
			new PropertyMetadata(TextAlignment.Left));

		public static readonly DependencyProperty LineHeightProperty =
			DependencyProperty.Register("LineHeight",
			typeof(double),
			typeof(SolnoRoSpecialTextBlock),
			new PropertyMetadata(Double.NaN));

		public static readonly DependencyProperty HighLightTextProperty =
			DependencyProperty.Register("HighLightText",
			typeof(string),
			typeof(SolnoRoSpecialTextBlock),
			new PropertyMetadata(null, OnHighLightTextChanged));

		/// <summary>
		/// Stays true until Loaded. Until then, TextOperate changes are ignored, because Loaded
		/// renders them itself.
		/// </summary>
		private bool isFirst = true;

		public SolnoRoSpecialTextBlock()
		{
			InitializeComponent();
			Loaded += SpecialTextBlockLoaded;
		}

		public string HighLightText
		{
			get { return (string)GetValue(HighLightTextProperty); }
			set { SetValue(HighLightTextProperty, value); }
		}

		public double LineHeight
		{
			get { return (double)GetValue(LineHeightProperty); }
			set { SetValue(LineHeightProperty, value); }
		}

		public TextAlignment TextAlignment
		{
			get
			{
				return (TextAlignment)GetValue(TextAlignmentProperty);
			}
			set
			{
				SetValue(TextAlignmentProperty, value);
			}
		}

		public IEnumerable<TextOperateInfo> TextOperate
		{
			get
			{
				return (IEnumerable<TextOperateInfo>)GetValue(TextOperateProperty);
			}
			set
			{
				SetValue(TextOperateProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string)GetValue(TextProperty);
			}
			set
			{
				SetValue(TextProperty, value);
			}
		}

		private static void OnHighLightTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var eNew = e.NewValue as string;
			// Null or empty input returns early and leaves the existing inlines in place.
			if (eNew == null || string.IsNullOrEmpty(eNew)) { return; }
			var keSpecialTextBlock = d as SolnoRoSpecialTextBlock;
			// These are lazy patterns: {x} becomes underlined, <B>x<B> bold, and <BU>x<BU> bold
			// and underlined. Each match covers only the shortest span between its markers.
			string str = "(\\{.*?\\})";
			string reslut = "(<B>.*?<B>)";
			string underLine = "(<BU>.*?<BU>)";

			keSpecialTextBlock.tbText.Inlines.Clear();
			// The three patterns are joined as alternatives for the split. Each piece is then
			// tested against them in order, and a piece matching none becomes a plain run.
			var splitList = eNew.SplitString(string.Join("|", new string[] { str, reslut, underLine })).ToList();
			foreach (var splitItem in splitList)
			{
				if (splitItem.IsMatchString(str))
				{
					keSpecialTextBlock.SetTextBlockText(splitItem.Replace("{", "").Replace("}", ""), isUnder: true);
				}
				else if (splitItem.IsMatchString(reslut))
				{
					keSpecialTextBlock.SetTextBlockText(splitItem.Replace("<B>", ""), isBold: true);
				}
				else if (splitItem.IsMatchString(underLine))
				{
					keSpecialTextBlock.SetTextBlockText(splitItem.Replace("<BU>", ""), false, false, true);
				}
				else
				{
					keSpecialTextBlock.SetTextBlockText(splitItem, "");
				}
			}
		}

		private static void OnTextOperateChanged(DependencyObject d,
		DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is IEnumerable<TextOperateInfo>)
			{
				var kistb = d as SolnoRoSpecialTextBlock;
				// Only a value set after Loaded gets rendered here; earlier values are picked up
				// by SpecialTextBlockLoaded.
				if (kistb.isFirst) { return; }
				kistb.SetOperateList();
			}
		}

		private void SpecialTextBlockLoaded(object sender, RoutedEventArgs e)
		{
			isFirst = false;
			tbText.SetBinding(TextBlock.FontSizeProperty,
				new Binding { Source = this, Path = new PropertyPath("FontSize") });

			tbText.SetBinding(TextBlock.ForegroundProperty,
				new Binding { Source = this, Path = new PropertyPath("Foreground") });

			tbText.SetBinding(TextBlock.TextAlignmentProperty,
				new Binding { Source = this, Path = new PropertyPath("TextAlignment") });

			tbText.SetBinding(TextBlock.LineHeightProperty,
				new Binding { Source = this, Path = new PropertyPath("LineHeight") });

			// Non-empty TextOperate takes precedence over Text, so Text alone is shown only when
			// there are no operations.
			if (TextOperate?.Count() > 0)
			{
				SetOperateList();
			}
			else if (!string.IsNullOrEmpty(Text))
			{
				tbText.Inlines.Clear();
				SetTextBlockText(Text, "");
			}
		}

		//设置高亮功能
		private void SetOperateList()
		{
			tbText.Inlines.Clear();

			if (string.IsNullOrEmpty(Text))
			{
				// Without Text, each operation's own text becomes a run in its own colour. A
				// leading space is added before every fragment after the first when
				// CommonHelper.ValidateEnglishLetter accepts it.
				TextOperate.ForEach((p, i) =>
				{
					SetTextBlockText(i != 0 && CommonHelper.ValidateEnglishLetter(p.Text) ? $" {p.Text}" : p.Text, p.TextColor);
				});
			}
			else
			{
				// Holds the index in Text just past the previous highlighted span. Each span is
				// taken from here, so spans are expected in ascending, non-overlapping order.
				int start = 0;

				TextOperate.ForEach(p =>
				{
					try
					{
						// The substring runs from start to the end of this span. For example, with
						// Text "hello world", start 0, StartPosition 6 and OperateLength 5, the
						// length is 11. That adds "hello " as a plain run and "world" as
						// highlighted, then sets start to 11.
						int length = p.StartPosition + p.OperateLength - start;
						if (length > Text.Length)
						{
							tbText.Inlines.Add(new Run { Text = Text });
						}
						else
						{
							SetBlockText(Text.Substring(start, length),
								p.StartPosition - start,
								p.OperateLength, p.IsBold,
								p.TextColor);

							start = p.StartPosition + p.OperateLength;
						}
					}
					catch (Exception ex)
					{
						// A failure, such as a Substring range error, is logged through the
						// IoC-resolved Serilog logger, and the loop goes on with the next
						// operation.
						IoC.Get<Serilog.ILogger>().Error(ex, $"{this}___{ex.Message}");
					}
				});
			}
		}

		//根据高亮位置和长度截取高亮文字
		private void SetBlockText(string text, int pos, int length, bool isBold, string color)
		{
			string colorStr = "#FF0BA95C";
			var r = new Run() { Foreground = new SolidColorBrush(string.IsNullOrEmpty(color) ? colorStr.StringToHexStringToColor() : color.StringToHexStringToColor()) };
			if (pos <= 0)
			{
				r.Text = text.Substring(0, length);
			}
			else
			{
				SetTextBlockText(text.Substring(0, pos), "");
				r.Text = text.Substring(pos, length);
			}

			if (isBold) { r.FontWeight = FontWeights.Bold; }
			tbText.Inlines.Add(r);
		}

		/// <summary>
		/// Calls that pass "" as the second argument bind to the colour overload below, not to this
		/// one.
		/// </summary>
		private void SetTextBlockText(string text, bool isUnder = false, bool isBold = false, bool isUnderBold = false)
		{
			Run r = new Run()
			{
				Text = text,
			};
			if (isUnder) { r.TextDecorations = TextDecorations.Underline; }
			if (isBold) { r.FontWeight = FontWeights.Bold; }
			// This one flag applies both underline and bold, and it overrides the separate flags.
			if (isUnderBold)
			{
				r.TextDecorations = TextDecorations.Underline;
				r.FontWeight = FontWeights.Bold;
			}
			tbText.Inlines.Add(r);
		}

		/// <summary>
		/// An empty colour reuses the control's own Foreground, which keeps plain runs in the same
		/// colour as the control.
		/// </summary>
		private void SetTextBlockText(string text,string color = "")
		{
			var ins = tbText.Inlines;
			Run r = new Run()
			{
				Text = text,
				Foreground = string.IsNullOrEmpty(color) ? Foreground : new SolidColorBrush(color.StringToHexStringToColor())
			};
			ins.Add(r);
		}
	}
}
