/*
 * Shows examination statistics in two levels: a search fetches per-department totals for a date
 * range, and choosing a department fetches the item-level rows for it. The search keeps a second
 * search object that copies the range at search time. The department drill-down reuses that copy
 * with the chosen department code, so it depends on a search having run first. Both fetches run on
 * a thread-pool task between turning the main window's wait indicator on and off, and failures are
 * shown in a message box.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    public class ItemsStatisticsViewModel : BaseViewModel
    {
        private readonly ItemsStatisticsClientServices _itemsStatisticsClientServices;

        public ItemsStatisticsViewModel(ItemsStatisticsClientServices itemsStatisticsClientServices)
        {
            _itemsStatisticsClientServices = itemsStatisticsClientServices;
            Init();
        }

        /// <summary>
        /// The start is one month before now. AddMonths clamps to the shorter month, so on 31 March
        /// the start becomes the last day of February.
        /// </summary>
        public void Init()
        {
            RegisterInfoSearchDto = new RegisterInfoDTO();
            RegisterInfoSearchDto.StartDateTime = DateTime.Now.AddMonths(-1);
            RegisterInfoSearchDto.EndDateTime = DateTime.Now;

        }

        private DelegateCommand _searchCmd;
        public DelegateCommand SearchCmd
        {
            get
            {
                // Exceptions thrown by the load reach this catch and are shown as a message. The
                // load's own finally has already cleared the wait indicator by then.
                return _searchCmd = new DelegateCommand(async () =>
                {
                    try
                    {
                        await this.GetItemsDeptStatisticsDtos();
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                });
            }
        }

        public async Task GetItemsDeptStatisticsDtos()
        {
            ViewModelLocator.MainWindowViewModel.WaitIndicator(true, "数据加载中");
            try
            {
            await Task.Run(async () =>
            {
                // Clearing first keeps item rows from an earlier department or range from
                // appearing beside the new department totals.
                ItemsStatisticsDtos = new ObservableCollection<ItemsStatisticsDTO>();
                // A fresh object copies only the two dates. Later edits to the search fields
                // therefore leave the drill-down range unchanged until the next search, and its
                // DeptCode starts unset.
                RegisterInfoSearchItemsDto = new RegisterInfoDTO();
                RegisterInfoSearchItemsDto.StartDateTime = RegisterInfoSearchDto.StartDateTime;
                RegisterInfoSearchItemsDto.EndDateTime = RegisterInfoSearchDto.EndDateTime;
                var itemDeptStatisticsDtos = await _itemsStatisticsClientServices.GetItemDeptStatisticsDtos(RegisterInfoSearchDto);
                ItemDeptStatisticsDtos = new ObservableCollection<ItemDeptStatisticsDTO>(itemDeptStatisticsDtos);
            });
            }
            finally
            {
            ViewModelLocator.MainWindowViewModel.WaitIndicator(false, "数据加载中");
            }
        }


        #region 子项统计列表

        private DelegateCommand<ItemDeptStatisticsDTO> _seeItemsCmd;
        public DelegateCommand<ItemDeptStatisticsDTO> SeeItemsCmd
        {
            get
            {
                return _seeItemsCmd = new DelegateCommand<ItemDeptStatisticsDTO>(async (ItemDeptStatisticsDTO itemDeptStatisticsDto) =>
                {
                    // Requires a completed search, since RegisterInfoSearchItemsDto is created
                    // only there. The chosen department code overwrites the one from any earlier
                    // selection on that shared object.
                    RegisterInfoSearchItemsDto.DeptCode = itemDeptStatisticsDto.ItemDeptCode;
                    ViewModelLocator.MainWindowViewModel.WaitIndicator(true, "数据加载中");
                    try
                    {
                    // Errors in this fetch are caught here in the command, unlike the department
                    // load, and the finally clears the indicator either way.
                    await Task.Run(async () =>
                    {
                        var itemsStatisticsDtos = await _itemsStatisticsClientServices.GetItemsStatisticsDtos(RegisterInfoSearchItemsDto);
                        ItemsStatisticsDtos = new ObservableCollection<ItemsStatisticsDTO>(itemsStatisticsDtos);
                    });
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                    finally
                    {
                    ViewModelLocator.MainWindowViewModel.WaitIndicator(false, "数据加载中");
                    }
                });
            }
        }
        #endregion

        #region 属性， 公共存储  _registerInfoSearchDto
        private RegisterInfoDTO _registerInfoSearchDto;
        public RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged("RegisterInfoSearchDto");
            }
        }
        #endregion
        #region 属性， 公共存储  _registerInfoSearchItemsDto
        /// <summary>
        /// Snapshot of the last search's range plus the chosen department; null until the first
        /// search.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchItemsDto;
        public RegisterInfoDTO RegisterInfoSearchItemsDto
        {
            get { return _registerInfoSearchItemsDto; }
            set
            {
                _registerInfoSearchItemsDto = value;
                RaisePropertyChanged("RegisterInfoSearchItemsDto");
            }
        }
        #endregion
        #region 属性， 公共存储  _itemDeptStatisticsDtos
        public ObservableCollection<ItemDeptStatisticsDTO> _itemDeptStatisticsDtos;
        public ObservableCollection<ItemDeptStatisticsDTO> ItemDeptStatisticsDtos
        {
            get { return _itemDeptStatisticsDtos; }
            set
            {
                _itemDeptStatisticsDtos = value;
                RaisePropertyChanged("ItemDeptStatisticsDtos");
            }
        }
        #endregion
        #region 属性， 公共存储  _itemsStatisticsDtos
        public ObservableCollection<ItemsStatisticsDTO> _itemsStatisticsDtos;
        public ObservableCollection<ItemsStatisticsDTO> ItemsStatisticsDtos
        {
            get { return _itemsStatisticsDtos; }
            set
            {
                _itemsStatisticsDtos = value;
                RaisePropertyChanged("ItemsStatisticsDtos");
            }
        }
        #endregion
    }
}
