/*
 * Code-behind for a user control that loads its XAML and exposes one dependency property holding
 * an ObservableCollection of CodeDictTreeModel items, so a parent can bind the list into the
 * control.
 */
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.View.OccupationalDiseases.PersonalHistory
{
    /// <summary>
    /// Interaction logic for OtherItemControl.xaml
    /// </summary>
    public partial class OtherItemControl : UserControl
    {
        public OtherItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered under the name "TreeDTOLists", which is the name XAML bindings use; the
        /// field's own name does not affect that.
        /// </summary>
        public static readonly DependencyProperty TriageUseProperty = DependencyProperty.Register("TreeDTOLists", typeof(ObservableCollection<CodeDictTreeModel>), typeof(OtherItemControl));

        public ObservableCollection<CodeDictTreeModel> TreeDTOLists
        {
            get { return (ObservableCollection<CodeDictTreeModel>)GetValue(TriageUseProperty); }
            set { SetValue(TriageUseProperty, value); }
        }
    }    
}
