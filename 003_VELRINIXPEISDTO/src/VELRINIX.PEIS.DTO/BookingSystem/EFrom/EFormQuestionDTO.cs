/*
 * Carries a form question together with text versions of its int flags. Each *Txt property
 * computes its text from the matching int field at read time. Its empty setter discards any
 * assigned value, so the text always follows the int.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VELRINIX.PEIS.DTO.BookingSystem.EFrom
{
    public class EFormQuestionDTO
    {
        /// <summary>
        /// The DataAnnotations Key attribute marks the string Id as the key.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public int Sort { get; set; }
        public int IsDel { get; set; }
        public string Remark { get; set; }
        public string CreateBy { get; set; }
        public System.DateTime CreateDate { get; set; }
        public string ModifiedBy { get; set; }
        public System.DateTime ModifiedDate { get; set; }

        public string Explain { get; set; }



        public string Descript { get; set; }


        public int IsShow { get; set; }

        public string IsShowTxt
        {
            get 
            {
                // Only exactly 1 gives 是 (yes); 0, 2 or any other value gives 否 (no).
                if (IsShow == 1)
                {
                    return "是";
                }
                else
                {
                    return "否";
                }
            }
            set { }
        }

        public int IsQuestion { get; set; }

        public string IsQuestionTxt
        {
            get
            {
                if (IsQuestion == 1)
                {
                    return "是";
                }
                else
                {
                    return "否";
                }
            }
            set { }
        }

        public string Style { get; set; }



        public string DataSource { get; set; }

        public int QuestionTypes { get; set; }

        public string QuestionTypeTxt
        {
            get
            {
                // 1 maps to 选择题 (multiple choice); every other value, including 0 and 2, maps to
                // 填空题 (fill in the blank).
                if (QuestionTypes == 1)
                {
                    return "选择题";
                }
                else
                {
                    return "填空题";
                }
            }
            set { }
        }
        public int ResultTypes { get; set; }

        public string ResultTypeTxt
        {
            get
            {
                // 1 maps to 数值型 (numeric); anything else maps to 文本型 (text).
                if (ResultTypes == 1)
                {
                    return "数值型";
                }
                else
                {
                    return "文本型";
                }
            }
            set { }
        }

        /// <summary>
        /// IsChecked and Value are plain stored fields, not derived from the flags above.
        /// </summary>
        public bool IsChecked { get; set; }
        public string Value { get; set; }
    }
}
