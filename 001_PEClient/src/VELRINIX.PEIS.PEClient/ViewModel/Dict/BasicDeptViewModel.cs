/*
 * Loads the department list from BasicDeptClientServices and keeps one editable BasicDept bound to
 * the form. Commands point it at a clicked row, reset it to a blank record, save it or delete it.
 * Construction runs Init, which starts the list load and creates a blank record. Both helpers are
 * async void and are not awaited, so the blank record exists before the list arrives. Save and
 * delete both end by reloading the whole list, and save also swaps in a fresh blank record.
 */
using System;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using DevExpress.Mvvm;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class BasicDeptViewModel : ViewModelBase
    {
        private readonly BasicDeptClientServices _basicDeptClientServices;

        public BasicDeptViewModel(BasicDeptClientServices basicDeptClientServices)
        {
            _basicDeptClientServices = basicDeptClientServices;
            Init();
        }



        /// <summary>
        /// Neither call is awaited, so Init returns as soon as the list request has started.
        /// </summary>
        public async void Init()
        {
            GetBasicDeptDtos();
            AddBasicDeptDto();
        }

        #region ICommand

        private DelegateCommand<BasicDeptDTO> _detailedDeptCmd;

        public DelegateCommand<BasicDeptDTO> DetailedDeptCmd
        {
            get
            {
                // Every read of the property builds a new command and overwrites the backing
                // field. The command only rebinds BasicDept to the clicked row, so form edits go
                // straight into that list item.
                return _detailedDeptCmd = new DelegateCommand<BasicDeptDTO>(async basicDeptDto =>
                {
                   BasicDept = basicDeptDto;
                });
            }
        }

        private DelegateCommand _addDeptCodeCmd;


        public DelegateCommand AddDeptCodeCmd
        {
            get
            {
                return _addDeptCodeCmd = new DelegateCommand(async () =>
                {
                    AddBasicDeptDto();
                });
            }
        }

        private DelegateCommand _saveDeptCodeCmd;


        public DelegateCommand SaveDeptCodeCmd
        {
            get
            {
                return _saveDeptCodeCmd = new DelegateCommand(async () =>
                {

                    // The modification stamps go onto whatever BasicDept holds now: either a
                    // selected list row or the blank record from AddBasicDeptDto.
                    BasicDept.ModifiedBy = LoginUserInstanceModel.UserId;
                    BasicDept.ModifiedDate = DateTime.Now;
                    BasicDept.HospitalId = 1;
                    // Success only decides which notification appears; the refresh and reset below
                    // run in both cases.
                    var isave = await _basicDeptClientServices.SaveBasicDeptDto(BasicDept);
                    if (isave.Success)
                    {
                        NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");

                    }

                    GetBasicDeptDtos();//刷新界面数据
                    AddBasicDeptDto();//重置录入
                });
            }
        }

        private DelegateCommand _delDeptCodeCmd;

        public DelegateCommand DelDeptCodeCmd
        {
            get
            {
                return _delDeptCodeCmd = new DelegateCommand(async () =>
                {

                    // Unlike save, this leaves BasicDept pointing at the deleted object after the
                    // list reloads.
                    var isave = await _basicDeptClientServices.DelBasicDeptDto(BasicDept);
                    if (isave.Success)
                    {
                        NotificationExtensions.SuccessNotificationWindow("提示", "删除成功");
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "删除失败");

                    }

                    GetBasicDeptDtos();//刷新界面数据
                });
            }
        }
        #endregion

        #region 绑定的属性
        private ObservableCollection<BasicDeptDTO> _basicDeptList;

        public ObservableCollection<BasicDeptDTO> BasicDeptList
        {
            get => _basicDeptList;
            set
            {
                _basicDeptList = value;
                RaisePropertyChanged("BasicDeptList");
            }
        }




        private BasicDeptDTO _basicDept;

        public BasicDeptDTO BasicDept
        {
            get => _basicDept;
            set
            {
                _basicDept = value;
                RaisePropertyChanged("BasicDept");
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 获取科室信息
        /// </summary>
        public async void GetBasicDeptDtos()
        {
            var basicDeptDto = await _basicDeptClientServices.GetBasicDeptDtos();
            // The reload replaces the collection instead of editing it, so the view rebinds when
            // BasicDeptList raises its change.
            BasicDeptList = new ObservableCollection<BasicDeptDTO>(basicDeptDto);

        }

        public async void AddBasicDeptDto()
        {
            // Creator and creation time are set only here, when a new record is made; the
            // modification fields are stamped at save time.
            BasicDept = new BasicDeptDTO();
            BasicDept.CreateBy = LoginUserInstanceModel.UserId;
            BasicDept.CreateDate = DateTime.Now;


        }

        #endregion
    }
}
