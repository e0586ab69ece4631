/*
 * Wraps an EnglishPictureBookAlbumInfo with a width and height for display, raising
 * PropertyChanged through Caliburn.Micro's Set whenever the album or either size is given a
 * different value.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 绘本转译英文专辑信息
    /// </summary>
    public class EnglishPictureBookAlbumInfoEx : PropertyChangedBase
    {
        /// <summary>
        /// 专辑信息
        /// </summary>
        public EnglishPictureBookAlbumInfo AlbumInfo
        {

            get { return albumInfo; }
            // Only assigning an album that does not compare equal to the current one notifies;
            // changes inside the album object are not reported by this wrapper.
            set { Set(ref albumInfo, value); }
        }
        private EnglishPictureBookAlbumInfo albumInfo;

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {

            get { return width; }
            set { Set(ref width, value); }
        }
        private double width;

        /// <summary>
        /// 高度
        /// </summary>
        public double Height
        {

            get { return height; }
            set { Set(ref height, value); }
        }
        private double height;
    }
}
