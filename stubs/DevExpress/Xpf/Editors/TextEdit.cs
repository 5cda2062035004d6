// Stand-in for DevExpress.Xpf.Editors.TextEdit: WPF's TextBox whose EditValue follows its Text
// (and sets it), raising EditValueChanged.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Derives from WPF's TextBox, unlike DevExpress's TextEdit, which is a BaseEdit control with
    /// its own edit core.
    /// </summary>
    public class TextEdit : TextBox
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(TextEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!Equals(Convert.ToString(EditValue), Text))
            {
                SetCurrentValue(EditValueProperty, Text);
            }
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (TextEdit)d;
            string text = Convert.ToString(e.NewValue);
            if (edit.Text != text)
            {
                edit.SetCurrentValue(TextProperty, text);
            }
            edit.EditValueChanged?.Invoke(edit, new EditValueChangedEventArgs(e.OldValue, e.NewValue));
        }
    }
}
