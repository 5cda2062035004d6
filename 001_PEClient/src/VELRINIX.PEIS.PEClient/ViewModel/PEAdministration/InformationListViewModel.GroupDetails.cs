/*
 * Builds a registration's selected examination items from a unit group. It also holds helpers and
 * commands for the information list: a code dictionary tree, pinyin lookup of dictionary entries,
 * the examinee's head image, price synchronization and a show/hide toggle for the register list.
 * GetAllUnitGroupDetails first clears the selection and the summary, charge and record-detail
 * lists, fills them from the group's items, and then merges the items already held in
 * RegisterInfoRecordDto.SelectedProjectCodes. It reads shared view-model lists
 * (CombinationKeepList, CombinationDetails, ProjectCodeDtos, CombinationList), and the dictionary
 * helpers read CodeDictList, so these must be loaded first. ShowSickInfoDetailCmd sets PECode
 * before GetHeadImage reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using VELRINIX.Infrastructure.Common.Extensions;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 获取分组项目详情
        /// </summary>
        public async Task GetAllUnitGroupDetails(string groupNumber)
        {
            // Every collection the method fills is replaced or reset here, so calling it again for
            // another group starts from an empty selection rather than adding to the previous
            // group's items.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            ChargeDetailedDtos = new List<ChargeDetailedDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
            var allUnitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(groupNumber);
            foreach (var item in allUnitGroupDetails)
            {
                // Group rows may carry padding around the item number, so it is trimmed before it
                // is compared with the combination lists.
                var projectNumber = item.PEItems.Trim();
                // An item number that appears twice in the group is handled only once: the second
                // occurrence finds the first in SelectedItemsKeep and is skipped.
                var b = SelectedItemsKeep.Count(q => q.ItemNumber == projectNumber) > 0;
                if (!b)
                {
                    // The catalogue entry is matched on its trimmed ItemNumber, so an entry stored
                    // as "A01 " still matches a group row of "A01".
                    var ProjectCode = CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == projectNumber);
                    if (ProjectCode != null)
                    {
                        // The item's ProjectType is marked "分组". The second phase below uses this
                        // marker, and it separates group items from the "自选" items added there.
                        ProjectCode.ProjectType = "分组";
                        SelectedItems.Add(ProjectCode);
                        SelectedItemsKeep.Add(ProjectCode);
                    }
                    else
                    {
                        // A group item with no matching catalogue entry gets no summary, charge or
                        // record-detail rows at all.
                        continue;
                    }
                    // Each selected combination gets one summary row. It starts with settlement
                    // mark "0" and the no-conclusion picture status.
                    var medicalSummaryDto = new MedicalSummaryDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.NoConclusion.EnumValueToString(),
                        CombinationNumber = ProjectCode.ItemNumber,
                        DepartmentCode = ProjectCode.DepartmentCode
                    };
                    // Summary rows are not de-duplicated here. Repeats are prevented only by the
                    // SelectedItemsKeep check above.
                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                    var chargeDetailedDto = new ChargeDetailedDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = ProjectCode.ItemNumber,
                        ItemName = ProjectCode.EntryName,
                        ItemType = "2",
                        DeptCode = ProjectCode.DepartmentCode
                    };
                    // The charge line is added only if no existing charge has the same ItemCode,
                    // so each item code is billed at most once.
                    if (ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailedDto.ItemCode) == null)
                    {
                        ChargeDetailedDtos.Add(chargeDetailedDto);
                    }

                    // The parent row of a combination points CombinationCode at its own item
                    // number and carries IsCombination "1". This lets the member rows below be
                    // grouped under it.
                    var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ProjectNumber = ProjectCode.ItemNumber, /*体检项目编码*/
                        CombinationCode = ProjectCode.ItemNumber, /*组合编码*/
                        EntryName = ProjectCode.EntryName, /*录入项目名称*/
                        DepartmentCode = ProjectCode.DepartmentCode, /*科室编码*/
                        Result = ProjectCode.DefaultResults, /*结果*/
                        IsCombination = "1" /*组合符*/
                    };
                    // Record-detail rows are keyed by ProjectNumber. A parent row is skipped if a
                    // row with that number already exists, whether it is a parent or a member row.
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                        q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                    }

                    // CombinationDetails maps a combination number to its member project numbers.
                    // Each member becomes one record-detail row under the parent.
                    var combinationDetailsList = CombinationDetails.Where(q =>
                        q.CombinationNumber == ProjectCode.ItemNumber);

                    foreach (var combinationDetail in combinationDetailsList)
                    {
                        // A member with no entry in ProjectCodeDtos is silently skipped, because
                        // its name, unit and default result come from that entry.
                        var projectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (projectCode != null)
                        {
                            // A project shared by two combinations appears only once. The
                            // combination processed first owns the row, and the later one adds
                            // nothing for it.
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = combinationDetail.ProjectNumber, /*体检项目编码*/
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(), /*组合编码*/
                                    EntryName = projectCode.EntryName, /*录入项目名称*/
                                    ProjectUnit = projectCode.ProjectUnit, /*项目单位*/
                                    IsCombination = projectCode.Combination, /*是否组合*/
                                    DisplayOrder = projectCode.DisplayOrder, /*显示顺序*/
                                    Result = projectCode.DefaultResults, /*结果*/
                                    DepartmentCode = projectCode.DepartmentCode, /*科室编码*/
                                    CombinationOrder = projectCode.DisplayOrder
                                };
                                if (medicalRecordDetailDto.ReferenceRange == null)
                                {
                                    // The range text is built only when at least one limit is
                                    // positive. For example, lower 3.5 and upper 5.5 give
                                    // "3.5-5.5", lower 0 and upper 10 give "0.0-10.0", and both at
                                    // zero leave the range unset.
                                    if (projectCode.ReferenceUpperLimit > 0 || projectCode.ReferenceLowerLimit > 0)
                                        medicalRecordDetailDto.ReferenceRange = projectCode.ReferenceLowerLimit.ToString("0.0") + "-" + projectCode.ReferenceUpperLimit.ToString("0.0");
                                }
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                    q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                }
                            }
                        }
                    }
                }
            }
            // The second phase reconciles items picked before the group was applied. Items that
            // the group also contains are folded into it, and the others are kept as individual
            // selections.
            if (RegisterInfoRecordDto.SelectedProjectCodes != null)
            {
                var selectedProjectCodeDtos = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                foreach (var SelectedProjectCode in selectedProjectCodeDtos)
                {
                    // The lookup is by ItemNumber against the group items gathered above, so only
                    // items also present in the group take this branch.
                    var b = SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null;
                    if (b)
                    {
                        SelectedProjectCode.ProjectType = "分组";

                        // The checked state is changed on a new collection that is assigned back
                        // to CombinationKeepList, rather than by editing the existing collection
                        // in place.
                        var combinationKeeps = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList);
                        combinationKeeps.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked =
                            false;
                        CombinationKeepList = combinationKeeps;

                        var combinations = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        // All combination check boxes are cleared first. They are then re-checked
                        // only for items still checked in CombinationKeepList, so the unchecked
                        // group item drops out.
                        foreach (var combination in combinations)
                        {
                            combination.IsChecked = false;
                        }

                        combinationKeeps = new ObservableCollection<PEItemCodeDTO>(
                            CombinationKeepList.Where(q => q.IsChecked));
                        foreach (var combinationKeep in combinationKeeps)
                        {
                            var combination =
                                combinations.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                            if (combination != null)
                            {
                                combination.IsChecked = true;
                            }
                        }
                        // OrderByDescending on a bool puts true before false, so checked
                        // combinations move to the top. The sort is stable, so the original order
                        // is kept within each half.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(
                            combinations.OrderByDescending(q => q.IsChecked));

                        // The item is removed because it is now counted through the group. This
                        // prevents it from being listed twice as both a group item and a
                        // self-selected item.
                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);
                    }
                    else
                    {
                        // An item not in the group stays selected as "自选". It is also recorded in
                        // MedicalPlanProjectCodeDtos and gets the same summary, charge and
                        // record-detail rows as a group item.
                        SelectedProjectCode.ProjectType = "自选";
                        SelectedItems.Add(SelectedProjectCode);
                        SelectedItemsKeep.Add(SelectedProjectCode);
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                        var medicalSummaryDto = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = PictureStatusEnum.NoConclusion.EnumValueToString(),
                            CombinationNumber = SelectedProjectCode.ItemNumber,
                            DepartmentCode = SelectedProjectCode.DepartmentCode
                        };
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummaryDto);

                        var chargeDetailedDto = new ChargeDetailedDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = SelectedProjectCode.ItemNumber,
                            ItemName = SelectedProjectCode.EntryName,
                            ItemType = "2",
                            DeptCode = SelectedProjectCode.DepartmentCode
                        };
                        // The same ItemCode check as in the group phase applies, so an item
                        // already billed through the group gets no second charge line.
                        if (ChargeDetailedDtos.FirstOrDefault(q => q.ItemCode == chargeDetailedDto.ItemCode) == null)
                        {
                            ChargeDetailedDtos.Add(chargeDetailedDto);
                        }

                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = SelectedProjectCode.ItemNumber, /*体检项目编码*/
                            CombinationCode = SelectedProjectCode.ItemNumber, /*组合编码*/
                            EntryName = SelectedProjectCode.EntryName, /*录入项目名称*/
                            DepartmentCode = SelectedProjectCode.DepartmentCode, /*科室编码*/
                            Result = SelectedProjectCode.DefaultResults, /*结果*/
                            IsCombination = "1" /*组合符*/
                        };
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                            q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        // Member rows are built exactly as for group items, and the ProjectNumber
                        // check means members already added through the group are not repeated.
                        var combinationDetailsList = CombinationDetails.Where(q =>
                            q.CombinationNumber ==
                            SelectedProjectCode.ItemNumber);

                        foreach (var combinationDetail in combinationDetailsList)
                        {
                            var projectCode =
                                ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            if (projectCode != null)
                            {
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                    q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                                {
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber, /*体检项目编码*/
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(), /*组合编码*/
                                        EntryName = projectCode.EntryName, /*录入项目名称*/
                                        ProjectUnit = projectCode.ProjectUnit, /*项目单位*/
                                        IsCombination = projectCode.Combination, /*是否组合*/
                                        DisplayOrder = projectCode.DisplayOrder, /*显示顺序*/
                                        Result = projectCode.DefaultResults, /*结果*/
                                        DepartmentCode = projectCode.DepartmentCode, /*科室编码*/
                                        CombinationOrder = projectCode.DisplayOrder
                                    };
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        if (projectCode.ReferenceUpperLimit > 0 || projectCode.ReferenceLowerLimit > 0)
                                            medicalRecordDetailDto.ReferenceRange = projectCode.ReferenceLowerLimit.ToString("0.0") + "-" + projectCode.ReferenceUpperLimit.ToString("0.0");
                                    }
                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                        q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 获取单位部门
        /// </summary>
        public async Task GetAllDepartment(string UnitNumber)
        {
            // The result replaces UnitDeptCodeList as a whole for the given unit.
            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitNumber);
        }

        /// <summary>
        /// 生成数结构的方法
        /// </summary>
        public ObservableCollection<CodeDictTreeModel> GetCodeDictTree(List<PECodeDictDTO> peCodeDictListDto)
        {
            // The tree is built recursively. Each entry in the passed list becomes a node, and its
            // children are all CodeDictList entries whose ParentId equals its Id.
            var result = new ObservableCollection<CodeDictTreeModel>();
            for (var i = 0; i < peCodeDictListDto.Count; i++)
            {
                var pecodedicts = new List<PECodeDictDTO>();
                var _dict = new CodeDictTreeModel();
                // Children are always looked up in the full CodeDictList, not in the passed list,
                // so the same method works for the top level and for every depth below it.
                pecodedicts = CodeDictList.Where(q => q.ParentId == peCodeDictListDto[i].Id).ToList();
                _dict.Id = peCodeDictListDto[i].Id;
                _dict.Name = peCodeDictListDto[i].DictName;
                _dict.DictCode = peCodeDictListDto[i].DictCode;
                _dict.ParentId = peCodeDictListDto[i].ParentId;

                // A leaf node gets null Children rather than an empty collection. For example, an
                // entry with Id 5 and no entry having ParentId 5 ends with Children null.
                if (pecodedicts.Count != 0)
                {
                    _dict.Children = GetCodeDictTree(pecodedicts);
                }
                else
                {
                    _dict.Children = null;
                }
                result.Add(_dict);
            }
            return result;
        }

        /// <summary>
        /// 根据输入的拼音码获取字典字段
        /// </summary>
        /// <param name="pinyin">输入拼音码</param>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // Only root entries are matched. A child entry with the same pinyin code is
                // ignored.
                var codeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0L);
                if (codeDict == null)
                {
                    return null;
                }

                var peCodeDicts = CodeDictList.Where(q => q.ParentId == codeDict.Id).ToList();
                return peCodeDicts.ToList();
            }
            catch (Exception)
            {
                return new List<PECodeDictDTO>();
            }
        }

        /// <summary>
        /// 异步获取图像
        /// </summary>
        public async Task GetHeadImage()
        {
            try
            {
                // The picture is fetched for the current PECode, so PECode must be set before this
                // runs.
                var ImageDto = await _headPortraitClientServices.GetPictureDto(PECode);
                var Data = new byte[50000];
                Data = ImageDto.Picture;
                // The picture bytes are read back in full through a BinaryReader and wrapped in a
                // new MemoryStream that becomes the image source.
                var br = new BinaryReader(new MemoryStream(Data));
                var bytes = br.ReadBytes((int) br.BaseStream.Length);
                BitmapImage image = null;
                image = new BitmapImage();
                // BeginInit and EndInit bracket the StreamSource assignment, and the image is
                // decoded from the stream when EndInit runs.
                image.BeginInit();
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                HeadPicture = image;
                GC.Collect();
            }
            catch (Exception)
            {
                // Any failure clears the picture rather than keeping the previous examinee's
                // image, including a missing picture or bytes that cannot be decoded.
                HeadPicture = null;
            }
        }


        /// <summary>
        /// Bound image of the current examinee. The setter stores the value, raises change
        /// notification, and logs any exception thrown during notification instead of passing it
        /// on.
        /// </summary>
        public virtual System.Windows.Media.ImageSource HeadPicture
        {
            get => _headPicture;
            set
            {
                try
                {
                    _headPicture = value;
                    RaisePropertyChanged(nameof(HeadPicture));
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        #region 显示患者详细信息按钮

        /// <summary>
        /// 显示患者详细信息按钮
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> ShowSickInfoDetailCmd => new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() => new RelayCommand<RegisterInfoSearchDTO>(ShowSickInfoDetailDetail)).Value;

        /// <summary>
        /// 显示患者详细信息按钮
        /// </summary>
        /// <param name="registerInfoDto"></param>
        private void ShowSickInfoDetailDetail(RegisterInfoSearchDTO registerInfoDto)
        {
            // With a row passed in, PECode is switched to that row and both the head image and the
            // occupational-disease data are loaded. Without one, only the occupational-disease
            // data is reloaded for the current PECode, and only when PECode is not an empty
            // string.
            if (registerInfoDto != null)
            {
                PECode = registerInfoDto.PECode;
                //显示头像
                GetHeadImage();
                InitOccupationalDiseaseSearchDtoAsync(registerInfoDto.PECode);
            }
            else if (PECode != "")
            {
                InitOccupationalDiseaseSearchDtoAsync(PECode);
            }
        }

        #endregion

        /// <summary>
        /// 同步价格
        /// </summary>
        public RelayCommand SynchronizationMoneyCmd
        {
            get
            {
                // The price sync runs only when the logged-in hospital equals the literal below.
                // For any other value the command does nothing.
                return _SynchronizationMoneyCmd = new RelayCommand(async () =>
                {
                    try
                    {

                        if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                        {
                            JsonDataResult update = await _hISBasicDicClientServices.SynchronizationMoney();
                            // A result Code of 1 is treated as success. The message is shown on
                            // the UI thread through the dispatcher, and the combination list is
                            // then reloaded so that it reflects the new prices.
                            if (update.Code == 1)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                    NotificationExtensions.SuccessNotificationWindow("提示", update.Message);
                                }));
                                //更新套餐
                                CombinationList = new ObservableCollection<PEItemCodeDTO>((_medicalPlanClientServices.GetAllCombinationListDto()).Where(q => q.Sign == "0"));
                            }
                            else
                            {
                                // Any other code shows the server message, and the failure
                                // notification prefixes it with the sync-failed text.
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                    NotificationExtensions.FailNotificationWindow("提示", "同步价格失败" + update.Message);
                                }));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the service call or the UI updates are logged and not
                        // shown to the user.
                        log.Error(ex);
                    }
                });

            }
        }

        /// <summary>
        /// 隐藏显示列表内容
        /// </summary>
        public RelayCommand HideAndDisplayRegisterListCmd
        {
            get
            {
                return _hideAndDisplayRegisterListCmd = new RelayCommand(async () =>
                {
                    // The unit filter list is filled only once, while it is still empty. It starts
                    // with an "全部" entry whose UnitNumber is a single space, followed by every
                    // unit except number "99999".
                    if (SearchUnitCodeList.Count == 0)
                    {
                        SearchUnitCodeList.Add(new UnitCodeDTO() { UnitNumber = " ", UnitName = "全部" });
                        foreach (var unitcode in (await _unitClientServices.GetAllUnitCodes()).Where(q => q.UnitNumber != "99999").ToList())
                        {
                            SearchUnitCodeList.Add(unitcode);
                        }

                    }
                    // ListWidth works as the visibility flag. When it is 0 the list is widened to
                    // 350 and the show button is hidden; otherwise the list collapses to 0 and the
                    // 35-wide button appears.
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

    }
}
