/*
 * Holds a title and an overview text, each raising a change notification when set so bound
 * controls refresh. It contains no loading logic, so both values come from whoever sets them.
 */
namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    public class ViewGeneralInspectionViewModel : BaseViewModel
    {
        #region 属性， 公共存储  _title
        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");

            }
        }
        #endregion
        #region 属性， 公共存储  _overview
        private string _overview;
        public string Overview
        {
            get { return _overview; }
            set
            {
                _overview = value;
                RaisePropertyChanged("Overview");

            }
        }
        #endregion
    }
}
