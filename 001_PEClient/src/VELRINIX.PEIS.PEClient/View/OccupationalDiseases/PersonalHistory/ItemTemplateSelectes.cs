/*
 * Chooses which data template shows each CodeDictTreeModel by matching its ControlType string
 * against fixed names, each mapped to one settable template property; items that are not
 * CodeDictTreeModel, or whose ControlType matches no name, fall back to the base selector.
 */
using VELRINIX.PEIS.PEClient.Model.Dict;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.OccupationalDiseases.PersonalHistory
{
    public class ItemTemplateSelectes : DataTemplateSelector
    {
        /// <summary>
        /// 日期控件
        /// </summary>
        public DataTemplate DateTemplate { get; set; }
        /// <summary>
        /// 多选控件
        /// </summary>
        public DataTemplate ComboBoxMultipleTemplate { get; set; }

        public DataTemplate ComboBoxMultipleTreeTemplate { get; set; }
        /// <summary>
        /// 单选
        /// </summary>
        public DataTemplate ComboBoxTemplate { get; set; }
        public DataTemplate ComboBoxTreeTemplate { get; set; }

        public DataTemplate CheckBoxTemplate { get; set; }

        public DataTemplate TextlongTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate DropdownCombobox { get; set; }


        /// <summary>
        /// A template property left unset returns null for its matching ControlType, not the base
        /// fallback.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            CodeDictTreeModel model = item as CodeDictTreeModel;
            if(model == null)
            {
                return base.SelectTemplate(item, container);
            }    

            // Matching is exact and case-sensitive: "TextlongBox" picks TextlongTemplate, while
            // "textbox" or a null ControlType reaches default.
            switch(model.ControlType)
            {
                case "DatePicker":
                    return DateTemplate;
                // ComboBoxMultiple and ComboBoxMultipleTree are distinct names; each picks its own
                // template, so a tree variant never falls back to the flat one.
                case "ComboBoxMultiple":
                    return ComboBoxMultipleTemplate;                  
                case "ComboBox":
                    return ComboBoxTemplate;
                case "ComboBoxMultipleTree":
                    return ComboBoxMultipleTreeTemplate;
                case "ComboBoxTree":
                    return ComboBoxTreeTemplate;
                case "CheckBox":
                    return CheckBoxTemplate;
                case "TextBox":
                    return TextTemplate;
                case "TextlongBox":
                    return TextlongTemplate;
                case "Dropdown":
                    return DropdownCombobox;                
                default:
                    return base.SelectTemplate(item, container);
            }
        }
    }
}
