/*
 * Chooses the DataTemplate that renders each e-form entry: entries with no question data use the
 * base selector, non-question entries get the title template, and questions are matched on their
 * numeric question type. The templates are settable properties filled by the declaring code or
 * markup; an unset one yields null for the entries routed to it.
 */
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Model.EForm;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.EFrom.OtherItem
{
    public class ItemTemplateSelectes : DataTemplateSelector
    {

        public DataTemplate DateTemplate { get; set; }
        public DataTemplate ComboBoxMultipleTemplate { get; set; }
        public DataTemplate ComboBoxMultipleTreeTemplate { get; set; }
        public DataTemplate ComboBoxTemplate { get; set; }
        public DataTemplate ComboBoxTreeTemplate { get; set; }
        public DataTemplate CheckBoxTemplate { get; set; }
        public DataTemplate TextlongTemplate { get; set; }
        public DataTemplate TextTemplate { get; set; }
        public DataTemplate TitleTemplate { get; set; }
        public DataTemplate RadioButtonTemplate { get; set; }
        public DataTemplate DropdownCombobox { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Precondition: item is an EFormTemplateModel whose EFormQuestionDto, when set, holds
            // an EFormQuestionDTO; the explicit cast throws InvalidCastException for any other
            // stored type.
            var model = (EFormQuestionDTO)(item as EFormTemplateModel).EFormQuestionDto;

            if (model == null)
            {
                // An entry without question data gets the base selector's result, which for
                // DataTemplateSelector is null, so the container falls back to its default
                // presentation.
                return base.SelectTemplate(item, container);
            }
            else
            {
                // IsQuestion equal to 0 marks a heading row; any other value, such as 1, is
                // treated as a question and goes to the type switch.
                if (model.IsQuestion == 0)
                {
                    return this.TitleTemplate;
                }
                else
                {
                    // QuestionTypes is stored as an int, so each case casts a QuestionType member
                    // to compare; for example, an entry whose QuestionTypes equals
                    // (int)QuestionType.RadioButton gets RadioButtonTemplate.
                    switch (model.QuestionTypes)
                    {
                        case (int)QuestionType.Text:
                            return this.TextTemplate;
                        case (int)QuestionType.RadioButton:
                            return this.RadioButtonTemplate;
                        case (int)QuestionType.CheckBox:
                            return this.CheckBoxTemplate;
                        // Any type value without a case here falls back to the base selector's
                        // result.
                        default:
                            return base.SelectTemplate(item, container);
                    }
                }

            }
        }
    }
}
