// Stands in for the ShaneControl library's SCPasswordBox: hosts a WPF PasswordBox (which is sealed) and reads its Password.
using System.Windows.Controls;

namespace ShaneControl.Controls
{
    public class SCPasswordBox : ContentControl
    {
        private readonly PasswordBox passwordBox = new PasswordBox();

        public SCPasswordBox()
        {
            Content = passwordBox;
        }

        public string Password => passwordBox.Password;
    }
}
