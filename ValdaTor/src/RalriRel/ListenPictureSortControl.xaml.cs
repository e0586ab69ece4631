/*
 * Drives a picture-ordering exercise: every entry in PictureList is a slot, and every option
 * number gets a clickable ListViewItem in wpSelPanel. Clicking an option puts it into the slot
 * marked IsPoint, or takes it back out if it was already placed. After each click the pointer
 * moves to the first empty slot. When no slot is empty, each slot is graded against its AnswerNo,
 * SortCompleted is raised and a mask blocks further input. The load routine rebuilds this state
 * and can replay a stored answer.
 */
using Caliburn.Micro;
using RenraVex;
using ShaneControl.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Windows.UI.Xaml.Media;

namespace RalriRel
{
	public partial class ListenPictureSortControl : UserControl
	{
		public static readonly DependencyProperty PictureListProperty =
			DependencyProperty.Register("PictureList",
			typeof(BindableCollection<ListenPictureSortInfo>),
			typeof(ListenPictureSortControl),
			new PropertyMetadata(null));

		public static readonly DependencyProperty SortAnswerInfoProperty =
			DependencyProperty.Register("SortAnswerInfo",
			typeof(string),
			typeof(ListenPictureSortControl),
			new PropertyMetadata(null));

		public static readonly DependencyProperty IsAnswerTopicProperty =
			DependencyProperty.Register("IsAnswerTopic",
			typeof(bool),
			typeof(ListenPictureSortControl),
			new PropertyMetadata(false));

		/// <summary>
		/// Setting this to true reruns the load routine, which clears all choices.
		/// </summary>
		public static readonly DependencyProperty IsResetProperty =
			DependencyProperty.Register("IsReset",
			typeof(bool),
			typeof(ListenPictureSortControl),
			new PropertyMetadata(false, OnIsResetChanged));

		public bool IsReset
		{
			get { return (bool)GetValue(IsResetProperty); }
			set { SetValue(IsResetProperty, value); }
		}

		public bool IsAnswerTopic
		{
			get { return (bool)GetValue(IsAnswerTopicProperty); }
			set { SetValue(IsAnswerTopicProperty, value); }
		}

		public string SortAnswerInfo
		{
			get { return (string)GetValue(SortAnswerInfoProperty); }
			set { SetValue(SortAnswerInfoProperty, value); }
		}

		public BindableCollection<ListenPictureSortInfo> PictureList
		{
			get
			{
				return (BindableCollection<ListenPictureSortInfo>)GetValue(PictureListProperty);
			}
			set
			{
				SetValue(PictureListProperty, value);
			}
		}

		public ListenPictureSortControl()
		{
			InitializeComponent();
			Loaded += ListenPictureSortControlLoaded;
		}

		private static void OnIsResetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// WPF calls this only when the value actually changes, so IsReset must return to false
			// before another reset can fire.
			if(e.NewValue is bool && (bool)e.NewValue)
			{
				var lpsc = d as ListenPictureSortControl;
				lpsc.ListenPictureSortControlLoaded(lpsc, null);
			}
		}

		/// <summary>
		/// Fills or empties one slot and then moves the pointer to the next slot. It is also called
		/// from code with a null event argument.
		/// </summary>
		private void SelectedNoClick(object sender, MouseButtonEventArgs e)
		{
			if (e != null) { e.Handled = true; }
			var lvi = sender as ListViewItem;
			if (lvi != null)
			{
				// SingleOrDefault expects at most one pointed slot. If no slot is pointed, the
				// click does nothing.
				var nextLVI = PictureList.SingleOrDefault(p => p.IsPoint);
				if (nextLVI != null)
				{
					// For an option that is already placed, the target becomes the slot that holds
					// it, so the click below clears that slot rather than the pointed one.
					if (lvi.IsSelected)
					{
						nextLVI = PictureList.SingleOrDefault(p => p.SelectedNo == lvi.DataContext?.ToString());
					}
					lvi.IsSelected = !lvi.IsSelected;
					nextLVI.SelectedNo = lvi.IsSelected ? lvi.DataContext?.ToString() : null;
					nextLVI.IsSelected = lvi.IsSelected;
					nextLVI.IsPoint = !lvi.IsSelected;
					(lvi.Content as Grid).GetFirstLogicalChildByType<Border>(true, "").Background = 
						Application.Current.Resources[lvi.IsSelected ? "SecondaryTextBrush" : "PrimaryBrush"] as SolidColorBrush;

					//下一个选择
					PictureList.ForEach(p => p.IsPoint = false);
					// The pointer goes to the first unfilled slot, so clearing an earlier slot
					// sends it back there.
					nextLVI = PictureList.FirstOrDefault(p => !p.IsSelected);
					if (nextLVI != null)
					{
						nextLVI.IsPoint = true;
					}
					else//完成
					{
						// Runs only after every slot holds an option. Each slot is graded by
						// comparing its answer with its choice.
						PictureList.ForEach(p =>
						{
							p.IsSelected = false;
							p.IsResult = true;
							p.IsCorrect = p.AnswerNo == p.SelectedNo;
						});
						SortCompleted?.Invoke(this, EventArgs.Empty);
						gdMask.Visibility = Visibility.Visible;
					}
				}
			}
		}

		/// <summary>
		/// Handles a click on a slot. A slot that already holds an option acts as a click on that
		/// option, which empties it. An empty slot simply becomes the pointed one.
		/// </summary>
		private void SelectedItemClick(object sender, MouseButtonEventArgs e)
		{
			if (e != null) { e.Handled = true; }
			var grid = sender as Grid;
			if (grid != null)
			{
				var info = grid.DataContext as ListenPictureSortInfo;
				if (info != null)
				{
					var lvi = wpSelPanel.Children.ToObjectList()
						.SingleOrDefault(p => (p as FrameworkElement).DataContext is string no && no == info.SelectedNo) as ListViewItem;
					if (lvi != null)
					{
						SelectedNoClick(lvi, e);
					}
					else
					{
						PictureList?.ForEach(p => p.IsPoint = false);
						info.IsPoint = true;
					}
				}
			}
		}

		/// <summary>
		/// Resets every slot and points at the first one. It then creates one option item per slot
		/// from the template, tagged with that slot's OptionNo. This must happen before the answer
		/// replay below, which looks these items up.
		/// </summary>
		private void ListenPictureSortControlLoaded(object sender, RoutedEventArgs e)
		{
			gdMask.Visibility = Visibility.Hidden;
			PictureList?.ForEach((p, i) =>
			{
				p.SelectedNo = "";
				p.IsSelected = false;
				p.IsPoint = i == 0;
				p.IsResult = false;
				p.IsCorrect = false;
			});

			wpSelPanel.Children.Clear();
			lvList.ItemsSource = PictureList;

			PictureList?.ForEach(p =>
			{
				var lvi = (Resources["ListenPictureSortSelectItemTemplate"] as DataTemplate).LoadContent() as ListViewItem;
				if (lvi != null)
				{
					lvi.DataContext = p.OptionNo;
					wpSelPanel.Children.Add(lvi);
				}
			});

			if (IsAnswerTopic && !string.IsNullOrEmpty(SortAnswerInfo))
			{
				if (PictureList?.Count > 0)
				{
					PictureList[0].IsPoint = true;
				}

				// Replays a space-separated answer. For example, "B A C" clicks options B, A and C
				// in turn, filling slots 0, 1 and 2, and the third click triggers grading.
				var soa = SortAnswerInfo.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < soa.Length; i++)
				{
					string soaStr = soa[i];
					var lvi = wpSelPanel.Children.ToObjectList().SingleOrDefault(p =>
					{
						var l = p as ListViewItem;
						return l != null && l.DataContext?.ToString() == soaStr;
					}) as ListViewItem;
					if (lvi != null)
					{
						SelectedNoClick(lvi, null);
					}
				}
			}
		}
		public event EventHandler SortCompleted;

	}
}
