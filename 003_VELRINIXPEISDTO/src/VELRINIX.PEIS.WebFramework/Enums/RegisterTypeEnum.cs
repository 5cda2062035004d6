/*
 * Names the register types 1 to 7, several of them under more than one alias. Each member's
 * Description attribute gives its display text. Every alias of a given value carries the same
 * text, so whichever name a value resolves to, its description is the same.
 */
using System.ComponentModel;

namespace VELRINIX.PEIS.WebFramework.Enums
{
    /// <summary>
    /// 登记类型（MedicalRegisterDTO.RegisterType）：同一画面的保存与保存信息、各画面的同一步骤以不同的名称写同一个值；
    /// 职业病登记的保存信息写 (RegisterTypeEnum)3，体检登记的团体保存写 Free（“将单位团检改成03”），故 3 名为职业病体检/单位团检
    /// </summary>
    public enum RegisterTypeEnum
    {
        [Description("健康体检")]
        Normal = 1,
        [Description("健康体检")]
        进入医检 = 1,
        [Description("健康体检")]
        团检 = 1,
        [Description("健康证")]
        HealthCertificates = 2,
        [Description("健康证")]
        PublicHealthCertificate = 2,
        [Description("健康证")]
        健康证 = 2,
        [Description("职业病体检/单位团检")]
        zybDetection = 3,
        [Description("职业病体检/单位团检")]
        Free = 3,
        [Description("公务员")]
        CivilServant = 4,
        [Description("公务员")]
        Qualify = 4,
        [Description("公务员")]
        公务员 = 4,
        [Description("单位划价")]
        单位划价 = 5,
        [Description("单位划价")]
        MedicalTest = 5,
        [Description("体育")]
        SportsRegister = 6,
        [Description("目标产业核酸")]
        TargetedIndustrialNucleicAcid = 7
    }
}
