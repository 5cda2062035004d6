/*
 * User control that exposes a collection of e-form template models as a dependency property,
 * letting a host bind the collection in and the control's XAML bind to it. The CLR property only
 * wraps GetValue and SetValue.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Model.EForm;
using VELRINIX.PEIS.PEClient.ViewModel.EFrom;

namespace VELRINIX.PEIS.PEClient.View.EFrom.OtherItem
{
    /// <summary>
    /// OtherItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class OtherItemControl : UserControl
    {

        /// <summary>
        /// Registered with no metadata, so the value starts as null and changes raise no callback;
        /// the registered name matches the CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty TriageUseProperty = DependencyProperty.Register("EFormTemplateList", typeof(ObservableCollection<EFormTemplateModel>), typeof(OtherItemControl));

        // 指定依赖属性  
        public ObservableCollection<EFormTemplateModel> EFormTemplateList
        {
            // XAML and bindings set this value through SetValue directly, so logic added to these
            // accessors would be bypassed.
            get => (ObservableCollection<EFormTemplateModel>)GetValue(TriageUseProperty);
            set => SetValue(TriageUseProperty, value);
        }

        public OtherItemControl()
        {
            InitializeComponent();
        }

    }

}
