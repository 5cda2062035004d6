/*
 * Maintains the registration state behind an item-selection screen: GetAllUnitGroupDetails turns a
 * unit group's items, plus items already picked, into selected items, summary, charge and
 * result-record rows on RegisterInfoRecordDto. A flat code dictionary, CodeDictList, is turned
 * into a tree or filtered to one top-level entry's children. One command sets PECode and starts
 * loading photo and search data; another synchronises prices through the HIS dictionary service
 * and reloads the combination list. State is shared on the class, so CombinationKeepList,
 * CombinationDetails, ProjectCodeDtos and RegisterInfoRecordDto.MedicalRegisterDto must be filled
 * before GetAllUnitGroupDetails runs.
 */
using GalaSoft.MvvmLight;
using System;
using System.Linq;
using NLog;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using System.Windows.Media;
using System.Linq.Expressions;
using VELRINIX.Infrastructure.Common.DataResult;
using System.Data.Common;
using VELRINIX.PEIS.DTO;
using System.Windows.Threading;
using System.IO;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using VELRINIX.PEIS.WebFramework.Enums;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using System.Data;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using System.Windows.Media.Imaging;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel:ViewModelBase
    {
        /// <summary>
        /// Rebuilds the current registration's item selection from scratch for a unit group: first
        /// the group's items, then the items already in RegisterInfoRecordDto.SelectedProjectCodes,
        /// and finally a warning if any selected item has Sign "1". Because group items are handled
        /// first, a previously chosen item that is also in the group ends up marked as a group item
        /// rather than a chosen one.
        /// </summary>
        public async Task GetAllUnitGroupDetails(string groupNumber)
        {
            // Every list the method fills is replaced before the fetch, so calling it twice does
            // not stack results; MedicalPlanTypeDto is cleared as well.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            ChargeDetailedDtos = new List<ChargeDetailedDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
            var unitGroupDetails = await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(groupNumber);
            foreach (var itemGroupDetails in unitGroupDetails)
            {
                // Group entries are trimmed before matching, and the SelectedItemsKeep check skips
                // a code already added, so a group listing the same item twice produces one set of
                // rows.
                var peItems = itemGroupDetails.PEItems.Trim();
                if (SelectedItemsKeep.Count(q => q.ItemNumber == peItems) == 0)
                {
                    // Only items found in CombinationKeepList are used; the match trims the list's
                    // ItemNumber too, so stray spaces on either side do not prevent a match.
                    var projectCode = CombinationKeepList.FirstOrDefault(q => q.ItemNumber.Trim() == peItems);
                    if (projectCode != null)
                    {
                        projectCode.ProjectType = "分组";
                        SelectedItems.Add(projectCode);
                        SelectedItemsKeep.Add(projectCode);
                    }
                    else
                    {
                        // A group item not found in CombinationKeepList is dropped without any
                        // summary, charge or record row.
                        continue;
                    }

                    // Each accepted item yields one summary row, unsettled ("0") with an
                    // incomplete picture status, keyed by the item number and department.
                    var MedicalSummaryDto = new MedicalSummaryDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.Incomplete.EnumValueToString(),
                        CombinationNumber = projectCode.ItemNumber,
                        DepartmentCode = projectCode.DepartmentCode
                    };
                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(MedicalSummaryDto);

                    // One charge line per item, with the UnitPrice converted to text and ItemType
                    // "2".
                    var ChargeDetailedDto = new ChargeDetailedDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = projectCode.ItemNumber,
                        ItemName = projectCode.EntryName,
                        YSJE = projectCode.UnitPrice.ToString(),
                        ItemType="2",
                        DeptCode  =  projectCode.DepartmentCode,
                    };
                    ChargeDetailedDtos.Add(ChargeDetailedDto);

                    // Parent record row for the combination itself: ProjectNumber and
                    // CombinationCode are both the item number and IsCombination is "1".
                    var MedicalRecordDetailParentDto = new MedicalRecordDetailDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ProjectNumber = projectCode.ItemNumber,
                        CombinationCode = projectCode.ItemNumber,
                        EntryName = projectCode.EntryName,
                        DepartmentCode = projectCode.DepartmentCode,
                        Result = projectCode.DefaultResults,
                        IsCombination = "1"
                    };

                    // A record row is added only when no row with the same ProjectNumber exists,
                    // so ProjectNumber stays unique across the whole list even when several
                    // combinations share member items.
                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == MedicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(MedicalRecordDetailParentDto);
                    }
                    //遍历项目组合表 获取组合明细信息
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == projectCode.ItemNumber))
                    {
                        // CombinationDetails links a combination to its member items; each member
                        // is looked up in ProjectCodeDtos, and members missing there get no row.
                        var combinationItemCodeDto =
                            ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (combinationItemCodeDto != null)
                        {
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos
                                .FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                // Child rows carry the combination number as CombinationCode and
                                // use the member's DisplayOrder for both DisplayOrder and
                                // CombinationOrder.
                                var MedicalRecordDetailDto = new MedicalRecordDetailDTO
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = combinationItemCodeDto.EntryName,
                                    ProjectUnit = combinationItemCodeDto.ProjectUnit,
                                    IsCombination = combinationItemCodeDto.Combination,
                                    DisplayOrder = combinationItemCodeDto.DisplayOrder,
                                    Result = combinationItemCodeDto.DefaultResults,
                                    DepartmentCode = combinationItemCodeDto.DepartmentCode,
                                    CombinationOrder = combinationItemCodeDto.DisplayOrder
                                };
                                if (MedicalRecordDetailDto.ReferenceRange is null)
                                {
                                    // A reference range is written only when at least one limit is
                                    // positive, each with one decimal: lower 3.5 and upper 5.5
                                    // give "3.5-5.5", lower 0 and upper 10 give "0.0-10.0"; both
                                    // zero leave it unset.
                                    if (combinationItemCodeDto.ReferenceUpperLimit > 0 || combinationItemCodeDto.ReferenceLowerLimit > 0)
                                    {
                                        MedicalRecordDetailDto.ReferenceRange = combinationItemCodeDto.ReferenceLowerLimit.ToString("0.0") + "-" + combinationItemCodeDto.ReferenceUpperLimit.ToString("0.0");
                                    }
                                }

                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                    q.ProjectNumber == MedicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(MedicalRecordDetailDto);
                                }
                            }

                        }
                    }
                }
            }

            // Items the user had chosen are merged next; a null SelectedProjectCodes skips this
            // step entirely.
            if (RegisterInfoRecordDto.SelectedProjectCodes != null)
            {
                // The loop walks a copy because matching entries are removed from
                // SelectedProjectCodes inside it; removing from the list being enumerated would
                // throw.
                var selectedProjectCodesReadeOnly = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                foreach (var selectedProjectCode in selectedProjectCodesReadeOnly)
                {
                    // A chosen item that the group already supplied is not added again; instead it
                    // is marked "分组", unticked in the pick lists and removed from
                    // SelectedProjectCodes.
                    if (SelectedItemsKeep.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber) != null)
                    {
                        selectedProjectCode.ProjectType = "分组";
                        var combinationKeepListCopy = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList);
                        // Unticks the item in a fresh copy of CombinationKeepList and assigns the
                        // copy back; the copy holds the same item objects, so the change lands on
                        // the shared item.
                        combinationKeepListCopy.FirstOrDefault(q => q.ItemNumber == selectedProjectCode.ItemNumber).IsChecked = false;
                        CombinationKeepList = combinationKeepListCopy;
                        // CombinationList is re-derived from CombinationKeepList: every item is
                        // unticked, then ticked again if its keep-list counterpart is still
                        // ticked.
                        var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                        foreach (var img in combinationList)
                        {
                            img.IsChecked = false;
                        }

                        var combinationKeepList = new ObservableCollection<PEItemCodeDTO>(CombinationKeepList.Where(q => q.IsChecked));
                        foreach (var combinationKeep in combinationKeepList)
                        {
                            var item = combinationList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                            if (item != null)
                            {
                                item.IsChecked = true;
                            }
                        }

                        // OrderByDescending on a bool puts ticked items (true) before unticked
                        // ones, and because the LINQ sort is stable the original order is kept
                        // within each group.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(combinationList.OrderByDescending(q => q.IsChecked));
                        RegisterInfoRecordDto.SelectedProjectCodes.Remove(selectedProjectCode);
                        continue;
                    }

                    // Items not supplied by the group are marked "自选" and, unlike group items,
                    // also go into MedicalPlanProjectCodeDtos; the rows built below mirror those
                    // built for group items.
                    selectedProjectCode.ProjectType = "自选";
                    SelectedItems.Add(selectedProjectCode);
                    SelectedItemsKeep.Add(selectedProjectCode);
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(selectedProjectCode);

                    var MedicalSummaryDto = new MedicalSummaryDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        SettlementMark = "0",
                        PictureStatus = PictureStatusEnum.Incomplete.EnumValueToString(),
                        CombinationNumber = selectedProjectCode.ItemNumber,
                        DepartmentCode =selectedProjectCode.DepartmentCode
                    };
                    RegisterInfoRecordDto.MedicalSummaryDtos.Add(MedicalSummaryDto);

                    var ChargeDetailedDto = new ChargeDetailedDTO()
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ItemCode = selectedProjectCode.ItemNumber,
                        ItemName = selectedProjectCode.EntryName,
                        YSJE = selectedProjectCode.UnitPrice.ToString(),
                        ItemType="2",
                        DeptCode = selectedProjectCode.DepartmentCode,
                    };
                    ChargeDetailedDtos.Add(ChargeDetailedDto);

                    var MedicalRecordDetailParentDto = new MedicalRecordDetailDTO
                    {
                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                        ProjectNumber = selectedProjectCode.ItemNumber,
                        CombinationCode = selectedProjectCode.ItemNumber,
                        EntryName = selectedProjectCode.EntryName,
                        DepartmentCode = selectedProjectCode.DepartmentCode,
                        Result = selectedProjectCode.DefaultResults,
                        IsCombination = "1"
                    };

                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == MedicalRecordDetailParentDto.ProjectNumber) == null)
                    {
                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(MedicalRecordDetailParentDto);
                    }
                    //遍历项目组合表 获取组合明细信息
                    foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == selectedProjectCode.ItemNumber))
                    {
                        var combinationItemCodeDto =
                            ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                        if (combinationItemCodeDto != null)
                        {
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos
                                .FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null)
                            {
                                var MedicalRecordDetailDto = new MedicalRecordDetailDTO
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = combinationItemCodeDto.EntryName,
                                    ProjectUnit = combinationItemCodeDto.ProjectUnit,
                                    IsCombination = combinationItemCodeDto.Combination,
                                    DisplayOrder = combinationItemCodeDto.DisplayOrder,
                                    Result = combinationItemCodeDto.DefaultResults,
                                    DepartmentCode = combinationItemCodeDto.DepartmentCode,
                                    CombinationOrder = combinationItemCodeDto.DisplayOrder
                                };
                                if (MedicalRecordDetailDto.ReferenceRange is null)
                                {
                                    if (combinationItemCodeDto.ReferenceUpperLimit > 0 || combinationItemCodeDto.ReferenceLowerLimit > 0)
                                    {
                                        MedicalRecordDetailDto.ReferenceRange = combinationItemCodeDto.ReferenceLowerLimit.ToString("0.0") + "-" + combinationItemCodeDto.ReferenceUpperLimit.ToString("0.0");
                                    }
                                }
                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q =>
                                    q.ProjectNumber == MedicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(MedicalRecordDetailDto);
                                }
                            }

                        }
                    }
                }
            }

            // Shows a Windows Forms message box when any selected item has Sign "1"; the button
            // the user picks is not read, so the selection stays as built.
            if (SelectedItems.FirstOrDefault(q => q.Sign == "1") != null)
            {
                System.Windows.Forms.MessageBox.Show("选择的项目中有无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            }
        }
        /// <summary>
        /// Loads the unit's department codes, then replaces RegisterInfoRecordDto with a mapped
        /// RegisterInfoDTO whose Department and DepartmentCode are cleared, so no previously set
        /// department remains on the record.
        /// </summary>
        public async Task GetAllDepartment(string UnitNumber)
        {

            UnitDeptCodeList = await _unitDeptCodeClientServices.GetUnitDeptCode(UnitNumber);
            var registerInfoSearchDtoNew = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();
            registerInfoSearchDtoNew.MedicalRegisterDto.Department = null;
            registerInfoSearchDtoNew.MedicalRegisterDto.DepartmentCode = null;
            RegisterInfoRecordDto = registerInfoSearchDtoNew;
        }

        //科室
        public  ObservableCollection<CodeDictTreeModel> GetCodeDictTree(List<PECodeDictDTO> peCodeDictListDto)
        {

            // Builds a tree recursively: each given entry's children are the CodeDictList entries
            // whose ParentId equals its Id, expanded the same way. Leaves get Children null, not
            // an empty collection. E.g. entry Id 1 plus two entries with ParentId 1 give one node
            // holding two leaf nodes. ParentId links must not form a cycle, since the recursion
            // follows them with no depth limit.
            ObservableCollection<CodeDictTreeModel> treelist = new ObservableCollection<CodeDictTreeModel>();
            for (int i = 0; i < peCodeDictListDto.Count; i++)
            {
                List<PECodeDictDTO> allDtoList = new List<PECodeDictDTO>();
                CodeDictTreeModel codeDictTreeModel = new CodeDictTreeModel();
                allDtoList = CodeDictList.Where(q => q.ParentId == peCodeDictListDto[i].Id).ToList();
                codeDictTreeModel.Id = peCodeDictListDto[i].Id;
                codeDictTreeModel.Name = peCodeDictListDto[i].DictName;
                codeDictTreeModel.DictCode = peCodeDictListDto[i].DictCode;
                codeDictTreeModel.ParentId = peCodeDictListDto[i].ParentId;
                if (allDtoList.Count != 0)
                {
                    codeDictTreeModel.Children = GetCodeDictTree(allDtoList);
                }
                else
                {
                    codeDictTreeModel.Children = null;
                }

                treelist.Add(codeDictTreeModel);

            }
            return treelist;

        }

        /// <summary>
        /// 查询子科室
        /// </summary>
        /// <param name="pinyin">科室拼音</param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            try
            {
                // Only top-level entries (ParentId 0) are matched by pinyin; no match returns null
                // while an exception returns an empty list, so callers must handle both.
                PECodeDictDTO peCodeDict = CodeDictList.FirstOrDefault(q => q.PinyinCode == pinyin && q.ParentId == 0);
                if (peCodeDict == null)
                {
                    return null;
                }

                return CodeDictList.Where(q => q.ParentId == peCodeDict.Id).ToList();

            }
            catch (Exception ex)
            {
                return new List<PECodeDictDTO>();

            }
        }
        #region//----------------------------界面方法区
        public virtual ImageSource HeadPicture
        {
            get
            {
                return this._headPicture;
            }
            set
            {
                // The setter stores the image and raises the change notification; an exception
                // thrown by a change handler is logged, and the new value stays stored.
                try
                {
                    this._headPicture = value;
                    RaisePropertyChanged(nameof(HeadPicture));
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
        public async Task GetHeadImage()
        {

            try
            {
                // Fetches the stored photo for the current PECode and decodes the bytes into a
                // BitmapImage; StreamSource must be set between BeginInit and EndInit. Any
                // failure, including a null or undecodable picture, leaves HeadPicture null.
                var workplacephoto = await _headPortraitClientServices.GetPictureDto(PECode);
                var picture = workplacephoto.Picture;
                var ms = new MemoryStream(picture);
                BitmapImage headImage = null;

                headImage = new BitmapImage();
                headImage.BeginInit();
                headImage.StreamSource = new MemoryStream(picture);
                headImage.EndInit();
                HeadPicture = headImage;


                // Forces a full garbage collection after each photo load.
                GC.Collect();
            }
            catch (Exception ex)
            {
                HeadPicture = null;
            }

        }

        //点击在线检查系统列表上的任意行,将部分病人登记信息显示出来
        public RelayCommand<RegisterInfoSearchDTO> ShowSickInfoDetailCmd
        {
            get
            {
                // Each read of the property builds a new command; the Lazy is resolved within the
                // same expression, so no instance is cached.
                return new Lazy<RelayCommand<RegisterInfoSearchDTO>>(() => new RelayCommand<RegisterInfoSearchDTO>(ShowSickInfoDetailDetail)).Value;
            }
        }
        private void ShowSickInfoDetailDetail(RegisterInfoSearchDTO registerInfoDto)
        {
            //登记查询

            if (registerInfoDto != null)
            {
                // A row click sets PECode, then starts the photo load and the search-data load
                // without awaiting them, so both run concurrently and this method returns before
                // either finishes.
                this.PECode = registerInfoDto.PECode;
                GetHeadImage();//获取被检查人照片
                InitOccupationalDiseaseSearchDtoAsync(registerInfoDto.PECode);
            }
            else
            {
                // With no row, the current PECode is reloaded; a null PECode also passes this
                // test.
                if (this.PECode != "")
                {
                    InitOccupationalDiseaseSearchDtoAsync(this.PECode);
                }

            }
        }

        public RelayCommand SynchronizationMoneyCmd
        {
            get
            {
                // Each read assigns a new command to _SynchronizationMoneyCmd. The async lambda
                // runs as a fire-and-forget handler, so every exception is caught and logged
                // inside it rather than reaching the caller.
                return _SynchronizationMoneyCmd = new RelayCommand(async () =>
                {
                        try
                        {   
                            // Price synchronisation runs only for one configured hospital value;
                            // for any other value the command does nothing.
                            if (LoginUserInstanceModel.Hospital == "WELNOLIN")
                            {
                                var update = await _hISBasicDicClientServices.SynchronizationMoney();
                                // Code 1 means success; message boxes and notifications go through
                                // Application.Current.Dispatcher.Invoke, which runs them on the UI
                                // thread whatever thread the continuation resumes on.
                                if (update.Code == 1)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                        NotificationExtensions.SuccessNotificationWindow("提示", update.Message);
                                    });

                                    
                                    // After a successful sync the combination list is reloaded
                                    // synchronously from the medical plan service and then
                                    // narrowed to items with Sign "0", so CombinationList is
                                    // assigned twice and ends holding only those items.
                                    CombinationList = new ObservableCollection<PEItemCodeDTO>
                                   (_medicalPlanClientServices.GetAllCombinationListDto());

                                    CombinationList = new ObservableCollection<PEItemCodeDTO>((CombinationList.Where(q =>q.Sign=="0" ).ToList()));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        MessageBoxExtensions.Warn("提示", update.Message, MessageBoxButton.OK);
                                        // On failure the notification text is prefixed with
                                        // "同步价格：" before the service message, while the message
                                        // box shows the service message alone.
                                        NotificationExtensions.FailNotificationWindow("提示","同步价格："+ update.Message);
                                    });
                                }

                        }
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex);
                        }

                });
            }
        }
        #endregion
    }
}
