// Stand-in for DevExpress.Xpf.Editors.PasswordBoxEdit: a control holding WPF's PasswordBox (which is
// sealed); Text is the password, and focusing the control focuses the box.
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox _passwordBox = new PasswordBox();

        public PasswordBoxEdit()
        {
            Content = _passwordBox;
            IsTabStop = false;
        }

        public string Text
        {
            get { return _passwordBox.Password; }
            set { _passwordBox.Password = value ?? string.Empty; }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (ReferenceEquals(e.NewFocus, this))
            {
                _passwordBox.Focus();
            }
        }
    }
}
