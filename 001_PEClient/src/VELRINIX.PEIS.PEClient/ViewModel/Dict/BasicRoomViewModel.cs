/*
 * Shows the exam-centre room list from BasicRoomClientServices and edits one BasicRoomDto at a
 * time. The constructor only starts the list load, so BasicRoomDto stays null until a row is
 * clicked or the add command runs. Add stamps the creator fields. Save stamps the modifier fields
 * and sends the record. Save and delete both finish by reloading the list.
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
    public class BasicRoomViewModel : ViewModelBase
    {
        private readonly BasicRoomClientServices _basicRoomClientServices;

        public BasicRoomViewModel(BasicRoomClientServices basicRoomClientServices)
        {
            _basicRoomClientServices = basicRoomClientServices;
            GetBasicRoomDtos();
        }
        #region ICommand

        private DelegateCommand<BasicRoomDTO> _detailedRoomCmd;

        public DelegateCommand<BasicRoomDTO> DetailedRoomCmd
        {
            get
            {
                // This binds the clicked row object itself, so form edits change the list entry
                // before any save.
                return _detailedRoomCmd = new DelegateCommand<BasicRoomDTO>(async basicRoomDto => { BasicRoomDto = basicRoomDto; });
            }
        }




        private DelegateCommand _addBasicRoomCmd;

        public DelegateCommand AddBasicRoomCmd
        {
            get
            {
                // A new record is built only here. Its CreateBy and CreateDate are set once and
                // kept through later saves.
                return _addBasicRoomCmd = new DelegateCommand(async () =>
                    {
                        BasicRoomDto = new BasicRoomDTO();
                        BasicRoomDto.CreateBy = LoginUserInstanceModel.UserId;
                        BasicRoomDto.CreateDate = DateTime.Now;
                    });
            }
        }

        private DelegateCommand _saveBasicRoomCmd;

        public DelegateCommand SaveBasicRoomCmd
        {
            get
            {
                return _saveBasicRoomCmd = new DelegateCommand(async () =>
                {
                    // The null check covers the state right after construction, when no row has
                    // been picked or added yet.
                    if (BasicRoomDto == null) return;
                    BasicRoomDto.ModifiedBy = LoginUserInstanceModel.UserId;
                    BasicRoomDto.ModifiedDate = DateTime.Now;
                    // The outcome only chooses the notification and the reload runs either way.
                    // BasicRoomDto keeps the same object, so the form still shows what was sent.
                    var isave = await _basicRoomClientServices.SaveBasicRoom(BasicRoomDto);
                    if (isave.Success)
                    {
                        NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "保存失败");

                    }
                    GetBasicRoomDtos();//刷新界面数据
                });
            }
        }

        private DelegateCommand _delBasicRoomCmd;

        public DelegateCommand DelBasicRoomCmd
        {
            get
            {
                return _delBasicRoomCmd = new DelegateCommand(async () =>
                {
                    // This sends whatever BasicRoomDto holds, and the deleted object stays bound
                    // to the form after the reload.
                    var isave = await _basicRoomClientServices.DelBasicRoom(BasicRoomDto);
                    if (isave.Success)
                    {
                        NotificationExtensions.SuccessNotificationWindow("提示", "删除成功");
                    }
                    else
                    {
                        NotificationExtensions.FailNotificationWindow("提示", "删除失败");

                    }
                    GetBasicRoomDtos();//刷新界面数据
                });
            }
        }
        #endregion

        #region 绑定的属性
        private ObservableCollection<BasicRoomDTO> _basicRoomList;

        public ObservableCollection<BasicRoomDTO> BasicRoomList
        {
            get => _basicRoomList;
            set
            {
                _basicRoomList = value;
                RaisePropertyChanged("BasicRoomList");
            }
        }




        private BasicRoomDTO _basicRoomDto;

        public BasicRoomDTO BasicRoomDto
        {
            get => _basicRoomDto;
            set
            {
                _basicRoomDto = value;
                RaisePropertyChanged("BasicRoomDto");
            }
        }
        #endregion
        #region 方法
        //获取体检中心诊室列表
        public async void GetBasicRoomDtos()
        {
            var basicRoomDtolist = await _basicRoomClientServices.GetBasicRoomDtos();
            // Replacing the whole collection raises BasicRoomList, so the view rebinds to the new
            // list.
            BasicRoomList = new ObservableCollection<BasicRoomDTO>(basicRoomDtolist);
        }
        #endregion
    }
}
