namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 影像状态（MedicalSummaryDTO.PictureStatus）
    /// </summary>
    public enum PictureStatusEnum
    {
        /// <summary>
        /// 无影像
        /// </summary>
        NO_PICTURE = 0,
        NoPicture = 0,
        /// <summary>
        /// 有影像
        /// </summary>
        Have = 1,
        /// <summary>
        /// 未上传
        /// </summary>
        Unupload = 2,
        /// <summary>
        /// 未选择
        /// </summary>
        UNSELECTED = 3,
        /// <summary>
        /// 非联机
        /// </summary>
        NONONLINE = 4,
        /// <summary>
        /// 未检查
        /// </summary>
        NotChecked = 5,
        NoExamined = 5,
        /// <summary>
        /// 未阅
        /// </summary>
        NoViewingImage = 6,
        未阅 = 6,
        /// <summary>
        /// 无结论
        /// </summary>
        NoConclusion = 7,
        /// <summary>
        /// 未出诊断
        /// </summary>
        NoFinalDiagnosis = 8,
        未审核 = 9,
        /// <summary>
        /// 不完整
        /// </summary>
        Incomplete = 10
    }
}
