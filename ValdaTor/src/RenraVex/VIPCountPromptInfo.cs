/*
 * Holds a total and a surplus count as bindable properties. ViewModelBase.ShowVIPCountPrompt
 * builds one and hands it to the window's root view model.
 */
using Caliburn.Micro;

namespace RenraVex
{
    /// <summary>
    /// VIP试用次数
    /// </summary>
    public class VIPCountPromptInfo : PropertyChangedBase
    {
        private int totalCount;
        public int TotalCount
        {
            get => totalCount;
            set => Set(ref totalCount, value);
        }

        private int surplusCount;
        public int SurplusCount
        {
            get => surplusCount;
            set => Set(ref surplusCount, value);
        }
    }
}
