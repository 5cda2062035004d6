/*
 * Code-behind whose constructor only loads the XAML-defined layout; it adds no logic.
 */
namespace VELRINIX.PEIS.PEClient.View.EFrom
{
    public partial class EFormQuestionView
    {
        ///<summary>
        /// 电子病历问卷预览
        ///</summary> 
        public EFormQuestionView()
        {
            InitializeComponent();
        }
    }
}
