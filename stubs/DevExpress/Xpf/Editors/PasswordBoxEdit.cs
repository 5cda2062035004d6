// Stand-in for DevExpress.Xpf.Editors.PasswordBoxEdit: a control holding WPF's PasswordBox (which is
// sealed); Text is the password (bindable, two-way), and focusing the control focuses the box.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Unlike DevExpress's PasswordBoxEdit, which derives from TextEdit, this stub is a
    /// ContentControl wrapping WPF's PasswordBox and has no EditValue or EditValueChanged.
    /// </summary>
    public class PasswordBoxEdit : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(PasswordBoxEdit),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        private readonly PasswordBox _passwordBox = new PasswordBox();

        public PasswordBoxEdit()
        {
            Content = _passwordBox;
            IsTabStop = false;
            _passwordBox.PasswordChanged += (sender, e) =>
            {
                if (Text != _passwordBox.Password)
                {
                    Text = _passwordBox.Password;
                }
            };
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (PasswordBoxEdit)d;
            var text = (string)e.NewValue ?? string.Empty;
            if (edit._passwordBox.Password != text)
            {
                edit._passwordBox.Password = text;
            }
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
