namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    /// <summary>
    /// 问题类型（EFormQuestionDTO.QuestionTypes）
    /// </summary>
    public enum QuestionType
    {
        /// <summary>
        /// 填空题
        /// </summary>
        Text = 0,
        /// <summary>
        /// 选择题（单选）
        /// </summary>
        RadioButton = 1,
        /// <summary>
        /// 多选题
        /// </summary>
        CheckBox = 2
    }
}
