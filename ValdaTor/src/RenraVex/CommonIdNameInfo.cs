/*
 * A general id-and-name choice with an icon string and a selection flag, all notifying through Set
 * when changed.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// 通用的编号与名称选项
    /// </summary>
    public class CommonIdNameInfo : PropertyChangedBase
    {
        private int id;
        public int Id
        {
            get => id;
            set => Set(ref id, value);
        }

        private string name;
        public string Name
        {
            get => name;
            set => Set(ref name, value);
        }

        private string ico;
        public string Ico
        {
            get => ico;
            set => Set(ref ico, value);
        }

        /// <summary>
        /// Nothing here clears IsSelected on the other items of a list.
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }
    }
}
