// Stand-in for DevExpress.Xpf.Editors.ComboBoxEdit: WPF's ComboBox, text-editable by default (the
// files read the typed text from EditCore, its text box), whose EditValue is its SelectedValue (the
// selected item, or its SelectedValuePath member), raising EditValueChanged; DisplayMember and
// ValueMember name the items' shown and value members (DisplayMemberPath, SelectedValuePath).
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(ComboBoxEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnEditValueChanged));

        static ComboBoxEdit()
        {
            IsEditableProperty.OverrideMetadata(typeof(ComboBoxEdit), new FrameworkPropertyMetadata(true));
        }

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        /// <summary>
        /// The items' member that the editor shows.
        /// </summary>
        public string DisplayMember
        {
            get { return DisplayMemberPath; }
            set { DisplayMemberPath = value; }
        }

        /// <summary>
        /// The items' member that EditValue holds.
        /// </summary>
        public string ValueMember
        {
            get { return SelectedValuePath; }
            set { SelectedValuePath = value; }
        }

        /// <summary>
        /// The element that edits the text: the ComboBox template's text box.
        /// </summary>
        public FrameworkElement EditCore
        {
            get
            {
                ApplyTemplate();
                return GetTemplateChild("PART_EditableTextBox") as FrameworkElement;
            }
        }

        public event EventHandler<EditValueChangedEventArgs> EditValueChanged;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!Equals(EditValue, SelectedValue))
            {
                SetCurrentValue(EditValueProperty, SelectedValue);
            }
        }

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (ComboBoxEdit)d;
            if (!Equals(edit.SelectedValue, e.NewValue))
            {
                edit.SetCurrentValue(SelectedValueProperty, e.NewValue);
            }
            edit.EditValueChanged?.Invoke(edit, new EditValueChangedEventArgs(e.OldValue, e.NewValue));
        }
    }
}
