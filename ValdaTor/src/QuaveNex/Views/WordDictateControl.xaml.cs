/*
 * Runs a word-dictation session over WordsList: each word's UK recording is played, its short
 * meaning is shown, and a fresh WordSpellControl collects the spelling. Setting IsStartDictate to
 * true loads or creates the unit's log, restores the elapsed seconds and resumes after the last
 * answered word. WordSpellFinished records one entry per word index in logCurrent.TestList.
 * NextWordClick either advances wordIndex or, past the last word, stops the timer, scores the
 * unit, uploads and saves the log and raises UnitDictateCompleted. Quitting midway saves the word
 * list and the log under keys built from the course id and unit id.
 */
using QuaveNex.ViewModels;
using QuaroDor;
using RenraVex;
using RaldaVel;
using RalriRel;
using ShaneControl.Common;
using ShaneControl.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Unosquare.FFME;

namespace QuaveNex.Views
{
	public partial class WordDictateControl : UserControl
	{
		public WordDictateControl() => InitializeComponent();

		public static readonly DependencyProperty WordsListProperty =
			DependencyProperty.Register("WordsList", typeof(IList<CourseWordsItemInfo>), typeof(WordDictateControl), new PropertyMetadata(null));

		/// <summary>
		/// The callback acts only when the value changes to true; changing it to false does nothing
		/// here.
		/// </summary>
		public static readonly DependencyProperty IsStartDictateProperty =
			DependencyProperty.Register("IsStartDictate", typeof(bool), typeof(WordDictateControl), new PropertyMetadata(false, OnIsStartDictateChanged));

		public bool IsStartDictate
		{
			get => (bool)GetValue(IsStartDictateProperty);
			set => SetValue(IsStartDictateProperty, value);
		}

		public IList<CourseWordsItemInfo> WordsList
		{
			get => (IList<CourseWordsItemInfo>)GetValue(WordsListProperty);
			set => SetValue(WordsListProperty, value);
		}

		/// <summary>
		///单元听写开始后进入听写界面
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private async static void OnIsStartDictateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is bool Result && Result)
			{
				WordDictateControl wdCtol = d as WordDictateControl;
				wdCtol.gdContent.Visibility = Visibility.Hidden;
				wdCtol.gdFinish.Visibility = Visibility.Hidden;
				if (wdCtol.DataContext is ReciteBookWordTableViewModel vm)
				{
					// The same key format is used by QuitClick, ReDictateClick and NextWordClick,
					// so all four must stay in step for a saved log to be found again.
					var logName = $"LogDictateWord_{AppConfigDataInfo.CourseId}{vm.WordUnitId}";
					wdCtol.logCurrent = await vm.GetContentInfo<WordTableLogDataInfo>(logName);
					wdCtol.logCurrent ??= new WordTableLogDataInfo()
					{
						BookId = AppConfigDataInfo.CourseId,
						UnitId = vm.WordUnitId,
						TestList = new List<WordTableLogTestInfo>()
					};
				}
				// SetTextTime adds one second before showing the time, so a restored UseTime of 60
				// is shown as 00:61 seconds' worth, that is "01:01".
				wdCtol.uTime = wdCtol.logCurrent?.UseTime ?? 0;
				wdCtol.SetTextTime();
				// Resumes after the last answered word: with 3 log entries wordIndex becomes 2,
				// and NextWordClick then moves to index 3. With no log, -1 makes it start at index
				// 0.
				wdCtol.wordIndex = wdCtol.logCurrent?.TestList?.Count - 1 ?? -1;
				wdCtol.NextWordClick(wdCtol.btnCNext, null);
				wdCtol.WordDictateKeepTime(false);
			}
		}

		/// <summary>
		/// 单词听写操作结束
		/// </summary>
		public event EventHandler UnitDictateCompleted;

		/// <summary>
		/// 取消退出当前听写
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CancelClick(object sender, RoutedEventArgs e)
		{
			// Hides the quit prompt and keeps the session running.
			scdPrompt.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// 确认退出当前听写
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void QuitClick(object sender, RoutedEventArgs e)
		{
			// Stops and drops the timer so uTime is frozen before it is saved.
			WordDictateKeepTime(true);
			mpsb.IsStart = false;
			if (DataContext is ReciteBookWordTableViewModel rbwtVM)
			{
				var spName = $"DictateWord_{AppConfigDataInfo.CourseId}{rbwtVM.WordUnitId}";
				var logName = $"LogDictateWord_{AppConfigDataInfo.CourseId}{rbwtVM.WordUnitId}";
				await rbwtVM.SaveContentInfo(WordsList, spName);
				logCurrent.UseTime = uTime;
				await rbwtVM.SaveContentInfo(logCurrent, logName);
				scdPrompt.Visibility = Visibility.Collapsed;
				mediaWord.Dispose();
				rbwtVM?.BackPage();
			}
		}

		/// <summary>
		/// 听写结束时点返回按钮退出，否则弹出退出确认
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void BackPlayClick(object sender, RoutedEventArgs e)
		{
			// The media element is closed before either branch and disposed only when leaving.
			await mediaWord.Close();
			// The finish grid is visible only after NextWordClick has passed the last word;
			// otherwise the quit prompt is shown and QuitClick or CancelClick decides.
			if (gdFinish.Visibility == Visibility.Visible)
			{
				mediaWord.Dispose();
				ReciteBookWordTableViewModel vm = DataContext as ReciteBookWordTableViewModel;
				if (vm != null)
				{
					vm.BackPage();
					GC.Collect();
					GC.Collect();
					GC.Collect();
				}
			}
			else scdPrompt.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// 播放错词发音
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void ImageSoundClick(object sender, RoutedEventArgs e)
		{
			// The sender is a button in the error list, whose DataContext is one of the WordsList
			// items bound in NextWordClick.
			if ((sender as Button).DataContext is CourseWordsItemInfo cwItemInfo)
			{
				var ukVoice = new System.IO.MemoryStream(cwItemInfo.UKVoice);
				if (ukVoice != null)
				{
					// This local is the input stream; this.mediaWord is the player element on the
					// control.
					MediaInputStream mediaWord = new MediaInputStream(ukVoice, "local:///QuaveNex;component/");
					await this.mediaWord.Open(mediaWord);
					await Task.Delay(200);
					await this.mediaWord.Play();
				}
			}
		}

		/// <summary>
		/// 重新听写本单元
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void ReDictateClick(object sender, RoutedEventArgs e)
		{
			if (DataContext is ReciteBookWordTableViewModel rbwtVM)
			{
				var spName = $"DictateWord_{AppConfigDataInfo.CourseId}{rbwtVM.WordUnitId}";
				var logName = $"LogDictateWord_{AppConfigDataInfo.CourseId}{rbwtVM.WordUnitId}";
				// Deleting both saved entries makes the next start create an empty log, so
				// dictation begins again at the first word.
				await rbwtVM.DeleteContentData(spName);
				await rbwtVM.DeleteContentData(logName);
				// Setting false before true makes the flag go through a change to true even when
				// it was already true.
				rbwtVM.IsShowWordsDictate = false;
				rbwtVM.IsShowWordsDictate = true;
			}
		}

		/// <summary>
		/// 点击进入下一要听写的单元
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NextUnitClick(object sender, RoutedEventArgs e)
		{
			if (base.DataContext is ReciteBookWordTableViewModel vm)
			{
				vm.IsShowWordsDictate = false;
				// On the last unit only the dictation view is hidden, matching the "返回" label set
				// in NextWordClick.
				if (vm.SelectedUnitIndex < vm.UnitList.Count - 1)
					vm.SelectedUnitIndex++;
			}
		}

		/// <summary>
		/// 重新听写当前单词
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ReDictateWordClick(object sender, RoutedEventArgs e)
		{
			tbMeaning.Text = "";
			if (wsCtol != null)
			{
				// The handler is removed before the old spell control is dropped, so it can no
				// longer add entries to the log.
				wsCtol.WordSpellCompleted -= WordSpellFinished;
				bdWordSpell.Child = null;
			}
			bdError.Visibility = Visibility.Collapsed;
			bdCorrect.Visibility = Visibility.Collapsed;
			runRightAns.Text = "";
			btnRe.Visibility = Visibility.Collapsed;
			btnENext.Visibility = Visibility.Collapsed;
			btnCNext.Visibility = Visibility.Collapsed;
			// Shows the word at the current wordIndex without moving it, so this serves both a
			// retry and NextWordClick after it has incremented.
			SetDictateWord();
		}

		/// <summary>
		/// 下一个听写（单元完成后变成单元结束）
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void NextWordClick(object sender, RoutedEventArgs e)
		{
			// With 5 words, indices 0 to 3 move on to the next word; at index 4 the finish branch
			// runs.
			if (wordIndex < WordsList.Count - 1)
			{
				gdContent.Visibility = Visibility.Visible;
				gdFinish.Visibility = Visibility.Collapsed;
				wordIndex++;
				ReDictateWordClick(btnRe, null);
			}
			else
			{
				WordDictateKeepTime(true);
				txtCourseUnitTitle.Text = "单词听写结果";
				gdContent.Visibility = Visibility.Collapsed;
				gdFinish.Visibility = Visibility.Visible;
				var eList = logCurrent.TestList.Where(p => p.IsRight == 0);
				// Each right word is worth 100/count rounded to two places. With 3 entries and 2
				// right: 33.33 × 2 = 66.66, giving 67. With 7 all right: 14.29 × 7 = 100.03, which
				// the cap turns into 100.
				var preRight = CommonExtension.ChinaRound(100d / logCurrent.TestList.Count, 2);
				var rightCount = logCurrent.TestList.Count - eList.Count();
				logCurrent.Score = (preRight * rightCount) > 100 ? 100 : (int)CommonExtension.ChinaRound((preRight * rightCount), 0);
				sccpScore.Value = logCurrent.Score;
				runScore.Text = logCurrent.Score.ToString();
				runRightCount.Text = rightCount.ToString();
				logCurrent.UseTime = uTime;
				logCurrent.Timestamp = CommonExtension.DateTimeToUnixTime(DateTime.Now, true);
				var uTimeSpan = TimeSpan.FromSeconds(uTime);
				// Hours appear only when non-zero: 125 seconds shows "02:05", and 3725 seconds
				// shows "01:02:05".
				runUseTime.Text = $"{(uTimeSpan.Hours > 0 ? $"{uTimeSpan.Hours:D2}:" : "")}{uTimeSpan.Minutes:D2}:{uTimeSpan.Seconds:D2}";
				runErrCount.Text = $"{eList.Count()}";
				if (eList.Count() > 0)
				{
					// Pairs every WordsList item with every wrong entry and keeps matches by Word,
					// giving WordsList items that still carry their voice data for
					// ImageSoundClick. A word listed more than once in WordsList appears more than
					// once.
					var errList = WordsList.SelectMany(p => eList, (p, q) => new { p, q }).Where(a => a.p.Word == a.q.Word).OrderBy(a => a.p.Word).Select(a => a.p);
					icError.ItemsSource = errList.ToBindableCollection();
				}
				else
				{
					gdRErrorTitle.Visibility = Visibility.Collapsed;
					icError.Visibility = Visibility.Collapsed;
					tbSuccess.Visibility = Visibility.Visible;
				}
				if (!logCurrent.IsDictateFinished)
				{
					// The upload is skipped once IsDictateFinished is set. If it returns no items,
					// the flag stays false and the next finish tries the upload again, while the
					// log is saved locally either way.
					var result = await RaldaVel.CourseService.ServiceInstance.SetWordDictateTestLogInfo(new List<WordTableLogDataInfo>() { logCurrent });
					if (result?.Count > 0) logCurrent.IsDictateFinished = true;
					if (DataContext is ReciteBookWordTableViewModel vm)
					{
						var logName = $"LogDictateWord_{AppConfigDataInfo.CourseId}{vm.WordUnitId}";
						await vm.SaveContentInfo(logCurrent, logName);
					}
				}
				if (DataContext is ReciteBookWordTableViewModel rbwtVM)
				{
					btnNextUnit.Content = rbwtVM.SelectedUnitIndex < rbwtVM.UnitList.Count - 1 ? "下一单元" : "返回";
				}
				UnitDictateCompleted?.Invoke(this, EventArgs.Empty);
			}
		}

		private void WordSpellFinished(object sender, object e)
		{
			// The spell control reports the result as a boxed bool.
			bool isRight = (bool)e;
			bdError.Visibility = isRight ? Visibility.Collapsed : Visibility.Visible;
			bdCorrect.Visibility = isRight ? Visibility.Visible : Visibility.Collapsed;
			runRightAns.Text = (sender as WordSpellControl).OriginalText;
			btnRe.Visibility = isRight ? Visibility.Collapsed : Visibility.Visible;
			btnENext.Visibility = isRight ? Visibility.Collapsed : Visibility.Visible;
			btnCNext.Visibility = isRight ? Visibility.Visible : Visibility.Collapsed;
			// One entry per word. A retried word replaces its earlier entry, so TestList.Count
			// stays in step with the answered words.
			while (logCurrent?.TestList?.Count > wordIndex)
				logCurrent.TestList.RemoveAt(wordIndex);
			// Example: retrying index 2 with 3 entries removes entry 2, leaving 2, and this adds
			// it back, leaving 3.
			logCurrent?.TestList?.Add(new WordTableLogTestInfo()
			{
				Word = WordsList[wordIndex].Word,
				IsRight = isRight ? 1 : 0
			});
		}

		private async void PlayVoiceClick(object sender, RoutedEventArgs e)
		{
			var ukVoice = new System.IO.MemoryStream(WordsList[wordIndex].UKVoice);
			// IsStart stays true until MediaWordMediaEnded, QuitClick or another path sets it to
			// false.
			mpsb.IsStart = true;
			if (ukVoice != null)
			{
				MediaInputStream mediaWord = new MediaInputStream(ukVoice, "local:///QuaveNex;component/");
				await this.mediaWord.Open(mediaWord);
				await Task.Delay(200);
				await this.mediaWord.Play();
			}
		}

		private void MediaWordMediaEnded(object sender, EventArgs e)
		{
			mpsb.IsStart = false;
		}

		/// <summary>
		/// 听写用时
		/// </summary>
		private void SetTextTime()
		{
			// Each call adds one second to uTime before formatting, in the same way as runUseTime
			// in NextWordClick.
			var timeSpan = TimeSpan.FromSeconds(++uTime);
			tbKeepTime.Text = $"{(timeSpan.Hours > 0 ? $"{timeSpan.Hours:D2}:" : "")}{timeSpan.Minutes:D2}:{timeSpan.Seconds:D2}";
		}

		/// <summary>
		/// 听写开始计时
		/// </summary>
		private void WordDictateKeepTime(bool isClose)
		{
			if (isClose)
			{
				// Nulling the timer lets the next start create a new one.
				dictateKeepTime?.Stop();
				dictateKeepTime = null;
			}
			else
			{
				// If a timer already exists it is reused, so repeated starts do not stack timers.
				dictateKeepTime ??= CommonHelper.CreateTimeKeeping(() => { SetTextTime(); }, 1d, false);
			}
		}

		/// <summary>
		/// 听写单词
		/// </summary>
		private void SetDictateWord()
		{
			if (WordsList?.Count > 0 && wordIndex > -1)
			{
				// Shows the position counted from one, for example "(1/10)" at wordIndex 0.
				txtCourseUnitTitle.Text = $"单词听写({wordIndex + 1}/{WordsList?.Count ?? 0})";
				// Fire-and-forget: the async void handler starts playback while the meaning and
				// spell control are set up.
				PlayVoiceClick(mpsb, null);
				this.tbMeaning.Text = WordsList[wordIndex].ShortMeaning;
				// A new spell control for each word, with the word as both the original and the
				// text to spell; the old one is removed in ReDictateWordClick.
				wsCtol = new WordSpellControl()
				{
					TopicType = SpellType.Learn,
					OriginalText = WordsList[wordIndex].Word,
					SpellWord = WordsList[wordIndex].Word
				};
				wsCtol.WordSpellCompleted += WordSpellFinished;
				this.bdWordSpell.Child = wsCtol;
			}
		}

		private WordSpellControl wsCtol;
		/// <summary>
		/// Null whenever timing is stopped.
		/// </summary>
		private DispatcherTimer dictateKeepTime;
		/// <summary>
		/// Total seconds including time restored from the saved log.
		/// </summary>
		private int uTime;  //听写的用时
		/// <summary>
		/// Also shows how many answers are logged: TestList.Count − 1 on resume.
		/// </summary>
		private int wordIndex = -1; //当前听写单词的集合序号
		private WordTableLogDataInfo logCurrent;    //听写试题日志
	}
}
