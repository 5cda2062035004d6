/*
 * Groups one electronic-form question with its template and its answer items. The items sit in an
 * ObservableCollection, so bound lists follow adds and removals.
 */
using System.Collections.ObjectModel;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;

namespace VELRINIX.PEIS.PEClient.Model.EForm
{
    /// <summary>
    /// 电子表单模板中的一道问题及其答案项
    /// </summary>
    public class EFormTemplateModel
    {
        public EFormTemplateDTO EFormTemplateDto { get; set; }
        public EFormQuestionDTO EFormQuestionDto { get; set; }
        public ObservableCollection<EFromAnswerItemDTO> EFromAnswerItemList { get; set; }
    }
}
