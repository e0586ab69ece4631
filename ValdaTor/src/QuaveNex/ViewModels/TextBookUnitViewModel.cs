/*
 * Lists a textbook's units read from the course's local database, and opens the detail page at a
 * chosen unit's page. It also handles textbook messages, showing the VIP prompt when one asks for
 * it. OnInitialize runs LoadUnitList under the loading indicator: it opens the database, applies
 * the table mappings found in the IoC container, and sorts the units by page, then rank.
 */
using Caliburn.Micro;
using QuaroDor;
using RaldaVel;
using RenraVex;
using RenraVex.Tables;
using ShaneControl.Common;
using ShaneControl.DataBase;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValdaTor;

namespace QuaveNex.ViewModels
{
    /// <summary>
    /// The units of a textbook for click reading, from its course database; a unit opens the book at its
    /// page. The click-read page's VIP request shows the VIP prompt here.
    /// </summary>
    public class TextBookUnitViewModel : ViewModelBase, IHandle<TextBookMessageTran>
    {
        private BindableCollection<CourseUnitTable> unitList;

        public TextBookUnitViewModel()
        {
            // Subscribing in the constructor means HandleAsync receives messages from creation
            // onward, on the thread that publishes them.
            EventAggregator.SubscribeOnPublishedThread(this);
        }

        public int CourseId { get; set; }

        public string CourseName { get; set; }

        public BindableCollection<CourseUnitTable> UnitList
        {
            get => unitList;
            set => Set(ref unitList, value);
        }

        public Task SelectedUnitInfo(CourseUnitTable info)
        {
            // A null unit does nothing. Otherwise the detail page opens for this course at the
            // unit's page index.
            return info == null ? Task.CompletedTask : NavigationToView(new TextBookDetailViewModel { CourseId = CourseId, BookPage = info.PageIndex }, false);
        }

        public Task HandleAsync(TextBookMessageTran message, CancellationToken cancellationToken)
        {
            if (message?.IsWantVIPPrompt == true)
            {
                ShowVIPPrompt();
            }
            return Task.CompletedTask;
        }

        protected override Task OnInitialize()
        {
            return LoadingDataOperateInfo(LoadUnitList(), "加载中");
        }

        private async Task LoadUnitList()
        {
            // The database name is the MD5 of the course id as text, inside a Book folder under
            // the application's base directory.
            CourseDBContext.Instance.CreateDataBase(CourseId.ToString().MD5EncryptString(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Book"));
            await CourseDBContext.Instance.InitTableMapping(IoC.GetAll<ICourseTableMapping>());
            var units = await CourseDBContext.Instance.GetAllEntity<CourseUnitTable>();
            // When no units come back, UnitList becomes null rather than empty.
            UnitList = units?.OrderBy(p => p.PageIndex).ThenBy(p => p.Rank).ToBindableCollection();
        }
    }
}
