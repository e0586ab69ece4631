/*
 * Drives the picture-book home screen: a list of types, the albums of the selected type, and
 * navigation into one album's book list. Initialization loads only the types. Albums are loaded
 * when SelectedTypeInfo runs for a non-negative index. Both loads read a cached list first, then
 * ask the server through DataHandle. Server data replaces the cache and the shown list only when
 * it is non-empty. Album loading indexes TypeList by SelectedTypeIndex, so types must be loaded
 * first.
 */
using QuaroDor;
using ValdaTor;
using RenraVex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;


namespace QuaveNex.ViewModels
{
    public class EnglishPictureBookViewModel : ViewModelBase
    {
        /// <summary>
        /// 专辑列表
        /// </summary>
        private BindableCollection<EnglishPictureBookAlbumInfoEx> albumList;

        public BindableCollection<EnglishPictureBookAlbumInfoEx> AlbumList
        {
            get { return albumList; }
            set { Set(ref albumList, value); }
        }
        /// <summary>
        /// 类型索引
        /// </summary>
        private int selectedTypeIndex;

        public int SelectedTypeIndex
        {
            get { return selectedTypeIndex; }
            set { Set(ref selectedTypeIndex, value); }
        }
        /// <summary>
        /// 类型列表
        /// </summary>
        private BindableCollection<EnglishPictureBookTypeInfo> typeList;

        public BindableCollection<EnglishPictureBookTypeInfo> TypeList
        {
            get { return typeList; }
            set { Set(ref typeList, value); }
        }

        /// <summary>
        /// 选择专辑
        /// </summary>
        public async Task SelectedAlbumInfo(EnglishPictureBookAlbumInfoEx info)
        {
            if (info != null)
            {
                // The album id sets the list view's cache key and server request, and the title is
                // shown as the album name.
                await NavigationToView(new EnglishPictureBookListViewModel() { AlbumId = info.AlbumInfo.Id, AlbumName = info.AlbumInfo.Title }, false);
            }
        }

        public async Task SelectedTypeInfo()
        {
            // A negative index means no type is selected, and the current album list is kept.
            if (SelectedTypeIndex > -1)
            {
                await LoadingDataOperateInfo(LoadEnglishPictureBookAlbumList(), "加载中");
            }
        }
        /// <summary>
        /// Only the types load here, so the album list stays empty until a type is selected.
        /// </summary>
        protected override Task OnInitialize()
        {
            return LoadEnglishPictureBookTypeList();
        }

        /// <summary>
        /// 加载专辑列表
        /// </summary>
        private async Task LoadEnglishPictureBookAlbumList()
        {
            if (TypeList?.Count > 0 && SelectedTypeIndex > -1)
            {
                // The cache key carries the type id; for example, TypeId 3 gives
                // "PictureBookAlbum3".
                var paList = await GetContentInfo<List<EnglishPictureBookAlbumInfo>>($"PictureBookAlbum{TypeList[SelectedTypeIndex].TypeId}");
                var result = await DataHandle(() =>
                {
                    return RaldaVel.CourseService.ServiceInstance.GetEnglishPictureBookAblumList(TypeList[SelectedTypeIndex].TypeId);
                });

                if (result?.Data?.Count > 0)
                {
                    paList = result.Data;
                    await SaveContentInfo(result.Data, $"PictureBookAlbum{TypeList[SelectedTypeIndex].TypeId}");
                }

                // This uses the same width rule as the book list: 262 at an ActualWidth of 920 or
                // less, otherwise a quarter of the width minus 36.5.
                AlbumList = paList?.Select(p => new EnglishPictureBookAlbumInfoEx() { AlbumInfo = p, Width = CurrentView.ActualWidth > 920 ? ((CurrentView.ActualWidth / 4) - 36.5) : 262 }).ToBindableCollection();

            }
        }
        /// <summary>
        /// 加载类型列表
        /// </summary>
        private async Task LoadEnglishPictureBookTypeList()
        {
            // This method shows and clears its own loading text rather than going through
            // LoadingDataOperateInfo, as the album load does.
            LoadingOperate("加载中");
            var ptList = await GetContentInfo<List<EnglishPictureBookTypeInfo>>("PictureBookType");
            var result = await DataHandle(() =>
             {
                 return RaldaVel.CourseService.ServiceInstance.GetEnglishPictureBookTypeList();
             });

            if (result?.Data?.Count > 0)
            {
                ptList = result.Data;
                await SaveContentInfo(result.Data, "PictureBookType");
            }

            LoadingOperate("");
            // The type list is null when both the cache and the server give nothing.
            TypeList = ptList?.ToBindableCollection();
        }
    }
}
