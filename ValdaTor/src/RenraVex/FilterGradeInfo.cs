/*
 * Holds a bindable grade entry with an id, display name, width and selection flag. Every setter
 * goes through Caliburn's Set, so bound views are notified only when a value actually changes,
 * including selection toggles.
 */
using Caliburn.Micro;

namespace RenraVex
{
    public class FilterGradeInfo : PropertyChangedBase
    {
        private int gradeId;
        public int GradeId
        {
            get => gradeId;
            set => Set(ref gradeId, value);
        }

        private string gradeName;
        public string GradeName
        {
            get => gradeName;
            set => Set(ref gradeName, value);
        }

        private double gradeWidth;
        public double GradeWidth
        {
            get => gradeWidth;
            set => Set(ref gradeWidth, value);
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set => Set(ref isSelected, value);
        }
    }
}
