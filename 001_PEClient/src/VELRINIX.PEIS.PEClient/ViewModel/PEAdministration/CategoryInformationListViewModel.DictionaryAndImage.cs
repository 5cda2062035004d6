/*
 * Supports the person-record screen. It loads a unit's departments, builds a recursive tree from
 * the flat code dictionary list, finds the child entries under a root entry picked by its pinyin
 * code, and loads the head portrait for the current PECode. It also exposes commands that show a
 * person's detail, resync combination prices, toggle panel sizes and delete a record by PECode.
 * The parts share view-model state such as PECode, CodeDictList, HeadPicture and the bound lists.
 * Some async work is started without being awaited, so its results arrive after the calling method
 * has returned.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    //体检人员资料管理
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        #region Init

        /// <summary>
        /// Fetches the department codes of the given unit, then clears the department name and code
        /// on the current registration record, so no department picked under another unit stays
        /// selected.
        /// </summary>
        public async Task GetAllDepartment(string UnitNumber)
        {
            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitNumber);
            // The record is mapped to a new RegisterInfoDTO, edited, and assigned back as a whole
            // object.
            var a = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
            a.MedicalRegisterDto.Department = null;
            a.MedicalRegisterDto.DepartmentCode = null;
            RegisterInfoRecordDto = a;
        }

        #endregion

        #region 字典管理

        #region 数据库字典表树方法

        /// <summary>
        /// Builds one tree node for each entry in the given list. Its children are every
        /// CodeDictList entry whose ParentId equals that entry's Id, and the method recurses on
        /// them. Example: with A (Id 1, ParentId 0) and B (Id 2, ParentId 1) in CodeDictList,
        /// passing [A] gives A with Children [B], and B with Children null. Children are always
        /// looked up in CodeDictList, not in the list passed in.
        /// </summary>
        public ObservableCollection<CodeDictTreeModel> GetCodeDictTree(List<PECodeDictDTO> peCodeDictListDto)
        {
            ObservableCollection<CodeDictTreeModel> codeDictTreeModelList = new ObservableCollection<CodeDictTreeModel>();

            for (int i = 0; i < peCodeDictListDto.Count; i++)
            {
                List<PECodeDictDTO> fatherList = new List<PECodeDictDTO>();
                CodeDictTreeModel codeDictTreeModel = new CodeDictTreeModel();
                // Despite its name, fatherList holds the children of the current entry.
                fatherList = CodeDictList.Where(q => q.ParentId == peCodeDictListDto[i].Id).ToList();
                codeDictTreeModel.Id = peCodeDictListDto[i].Id;
                codeDictTreeModel.Name = peCodeDictListDto[i].DictName;
                codeDictTreeModel.DictCode = peCodeDictListDto[i].DictCode;
                codeDictTreeModel.ParentId = peCodeDictListDto[i].ParentId;

                if (fatherList.Count != 0)
                {
                    codeDictTreeModel.Children = GetCodeDictTree(fatherList);
                }
                else
                {
                    // Leaf nodes get null Children rather than an empty collection.
                    codeDictTreeModel.Children = null;
                }

                codeDictTreeModelList.Add(codeDictTreeModel);
            }

            return codeDictTreeModelList;
        }

        /// <summary>
        /// 通过拼音码获取父节点对象
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // Only root entries (ParentId 0) can match. If two roots share the pinyin code,
                // the first one wins.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (codeDict == null)
                {
                    return new List<PECodeDictDTO>();
                }
                else
                {
                    // Returns only the direct children of that root, not deeper descendants.
                    return CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
                }
            }
            catch (Exception)
            {
                // Any exception gives the same empty list as a missing root, so callers cannot
                // tell the two apart.
                return new List<PECodeDictDTO>();
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Loads the portrait for the PECode current at call time. The code is captured before the
        /// await. If PECode has changed by the time the reply arrives, the reply is dropped, so a
        /// slow answer for an earlier person cannot replace the picture of the person now shown.
        /// </summary>
        public async Task GetHeadImage()
        {
            var requestedPECode = PECode;
            try
            {
                var re = await _headPortraitClientServices.GetPictureDto(requestedPECode);
                if (requestedPECode != PECode)
                {
                    return;
                }

                byte[] imgBytes = null;
                imgBytes = re.Picture;
                MemoryStream imageM2 = new MemoryStream(imgBytes);
                BitmapImage bi = null;
                    bi = new BitmapImage();
                    bi.BeginInit();
                    // The BitmapImage reads its pixels from a fresh stream over the returned
                    // bytes.
                    bi.StreamSource = new MemoryStream(imgBytes);
                    bi.EndInit();
                HeadPicture = bi;
                GC.Collect();
            }
            catch (Exception e)
            {
                // On any failure, such as a missing reply, missing bytes or an undecodable image,
                // the picture is cleared, but only if the same person is still selected.
                if (requestedPECode == PECode)
                {
                    HeadPicture = null;
                }
            }
        }
        /// <summary>
        /// The setter logs exceptions raised while notifying bindings instead of passing them on,
        /// so the catch block in GetHeadImage can set this property without throwing again.
        /// </summary>
        public virtual ImageSource HeadPicture
        {
            get { return _headPicture; }
            set
            {
                try
                {
                    _headPicture = value;
                    RaisePropertyChanged("HeadPicture");
                }
                catch (Exception e)
                {
                    _logUtil.Error(e);
                }
            }
        }
        
        /// <summary>
        /// 显示病人信息和人员基本信息
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> ShowSickInfoDetailCmd
        {
            get
            {
                // A new Lazy is built on every get and read at once, so each read of the property
                // returns a new command bound to ShowSickInfoDetailDetail.
                return new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() => new RelayCommand<RegisterInfoSearchDTO>(
                    ShowSickInfoDetailDetail)).Value;
            }
        }

        /// <summary>
        /// 显示病人信息和人员基本信息
        /// </summary>
        /// <param name="registerInfoDto"></param>
        private void ShowSickInfoDetailDetail(RegisterInfoSearchDTO registerInfoDto)
        {
            // PECode is set before GetHeadImage is called, because GetHeadImage captures PECode at
            // its start. Neither the picture load nor the occupational disease load is awaited.
            // With a null argument, only the occupational disease data is reloaded for the current
            // PECode.
            if (registerInfoDto != null)
            {
                this.PECode = registerInfoDto.PECode;
                GetHeadImage();
                InitOccupationalDiseaseSearchDtoAsync(registerInfoDto.PECode);
            }
            else
            {
                if (this.PECode != "")
                {
                    InitOccupationalDiseaseSearchDtoAsync(this.PECode);
                }
            }
        }

        /// <summary>
        /// 组合项同步最新价格
        /// </summary>
        public RelayCommand SynchronizationMoneyCmd
        {
            get
            {
                // Every read builds a new command and overwrites the field with it.
                return _SynchronizationMoneyCmd = _SynchronizationMoneyCmd = new RelayCommand(async () =>
                {
                    try
                    {
                        JsonDataResult update = await _hISBasicDicClientServices.SynchronizationMoney();
                        // A Code of 1 counts as success. The combination list is then reloaded
                        // from the service.
                        if (update.Code == 1)
                        {
                            // The message box and the notification run through the application
                            // dispatcher.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                NotificationExtensions.SuccessNotificationWindow("提示", update.Message);
                            });
                            CombinationList =
                            new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                                .GetAllCombinationListDto());
                            // Keeps only the combinations whose Sign is "0".
                            CombinationList =
                            new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0").
                                ToList());
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                NotificationExtensions.FailNotificationWindow("提示",
                                    "同步价格失败：" + update.Message);
                            });
                        }
                    }
                    catch (Exception e)
                    {
                        _logUtil.Error(e);
                    }
                });
            }
        }

        public RelayCommand MakeAnAppointmentHeightCmd
        {
            get
            {
                // Toggles the height: 0 becomes 210, and any other value becomes 0.
                return _makeAnAppointmentHeightCmd = _makeAnAppointmentHeightCmd = new RelayCommand(async () =>
                {
                    if (MakeAnAppointmentHeight == 0)
                    {
                        MakeAnAppointmentHeight = 210;
                    }
                    else
                    {
                        MakeAnAppointmentHeight = 0;
                    }
                });
            }
        }

        /// <summary>
        /// 折叠/展开登记列表
        /// </summary>
        public RelayCommand HideAndDisplayRegisterListCmd
        {
            get
            {
                return _hideAndDisplayRegisterListCmd = _hideAndDisplayRegisterListCmd = new RelayCommand(async () =>
                {
                    // Fills the unit filter only on the first use. It adds a "全部" entry whose
                    // UnitNumber is a single space, then every unit except number "99999". Later
                    // runs skip this step because the list is no longer empty.
                    if (SearchUnitCodeList.Count == 0)
                    {
                        SearchUnitCodeList.Add(new UnitCodeDTO { UnitNumber = " ", UnitName = "全部" });
                        foreach (var item in (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999").ToList())
                        {
                            SearchUnitCodeList.Add(item);
                        }
                    }

                    // The list width and the show-list button width swap between 350/0 and 0/35,
                    // so exactly one of the two is visible.
                    if (ListWidth == 0)
                    {
                        ListWidth = 350;
                        DisplayListButtonWidth = 0;
                    }
                    else
                    {
                        ListWidth = 0;
                        DisplayListButtonWidth = 35;
                    }
                });
            }
        }            

        /// <summary>
        /// 删除信息
        /// </summary>
        public RelayCommand<RegisterInfoDTO> DeleteCmd
        {
            get
            {
                // Uses the same per-read Lazy pattern as ShowSickInfoDetailCmd.
                return new Lazy<RelayCommand<RegisterInfoDTO>>(() => new RelayCommand<RegisterInfoDTO>(
                    DeleteAsync)).Value;
            }
        }

        /// <summary>
        /// Deletes by the PECode of the record's MedicalRegisterDto and reports the result through
        /// the Success flag. Any exception, including one from a null argument, is logged and not
        /// passed on, which matters because an async void method has no caller that could catch it.
        /// </summary>
        private async void DeleteAsync(RegisterInfoDTO registerInfoDto)
        {
            try
            {
            JsonDataResult delete = await _patientRegisterClientServices.DeleteByPECode(registerInfoDto.MedicalRegisterDto.PECode);
            if (delete.Success)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        NotificationExtensions.SuccessNotificationWindow(
                            "提示", delete.Message);
                    });
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(
                    () =>
                    {
                        NotificationExtensions.FailNotificationWindow(
                            "提示", "删除个人信息失败" + delete.Message);
                    });
            }
            }
            catch (Exception e)
            {
                _logUtil.Error(e);
            }
        }
    }
}
