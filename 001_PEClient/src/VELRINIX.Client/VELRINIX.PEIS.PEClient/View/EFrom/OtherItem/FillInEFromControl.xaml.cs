/*
 * User control that exposes a collection of answer items as a dependency property, so a host can
 * bind a collection in and the control's own XAML can bind to it. The CLR property only wraps
 * GetValue and SetValue on the registered field.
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
    /// FillInEFromControl.xaml 的交互逻辑
    /// </summary>
    public partial class FillInEFromControl : UserControl
    {

        /// <summary>
        /// Registered without metadata, so the default value is null and no change callback runs;
        /// the registered name matches the CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty TriageUseProperty = DependencyProperty.Register("EFromAnswerItemList", typeof(ObservableCollection<EFromAnswerItemDTO>), typeof(FillInEFromControl));

        // 指定依赖属性  
        public ObservableCollection<EFromAnswerItemDTO> EFromAnswerItemList
        {
            // Keep the accessors to GetValue and SetValue only: XAML and bindings call SetValue
            // directly and would skip any extra logic placed here.
            get => (ObservableCollection<EFromAnswerItemDTO>)GetValue(TriageUseProperty);
            set => SetValue(TriageUseProperty, value);
        }

        public FillInEFromControl()
        {
            InitializeComponent();
        }

    }
}
