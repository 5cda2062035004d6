namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Dict
{
    public class ProjectResultsDTO
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 体检项目编码
        /// </summary>
        public string ProjectNumber { get; set; }
        /// <summary>
        /// 结论
        /// </summary>
        public string Result { get; set; }
        /// <summary>
        /// 结果描述
        /// </summary>
        public string Describe { get; set; }
        /// <summary>
        /// 是否职业病0否1是
        /// </summary>
        public string IsDisease { get; set; }

        /// <summary>
        /// Only the exact string "0" gives 否. Null or any other value, including "1", gives 是. The
        /// empty setter discards assigned text, so the result always follows IsDisease.
        /// </summary>
        public string IsDiseaseTxt
        {
            get
            {
                if (IsDisease == "0")
                {
                    return "否";

                }
                else
                {
                    return "是";
                }
            }
            set { }
        }

        /// <summary>
        /// 显示排序
        /// </summary>
        public string DisplayOrder { get; set; }
        /// <summary>
        /// 拼音简写
        /// </summary>
        public string PinyinAbbreviation { get; set; }
        /// <summary>
        /// 疾病编码("HOLD LIST"格式)
        /// </summary>
       public string DiseaseCode { get; set; }
    }
}
