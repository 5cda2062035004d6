namespace VELRINIX.PEIS.PEClient.View.EFrom
{
    /// <summary>
    /// 电子模版表界面
    /// </summary>
    public partial class EFormTemplateView
    {
        /// <summary>
        /// 电子模版表界面
        /// </summary>
        public EFormTemplateView()
        {
            // No DataContext is assigned here, so the template view gets its binding source from
            // outside.
            InitializeComponent();
        }
    }
}
