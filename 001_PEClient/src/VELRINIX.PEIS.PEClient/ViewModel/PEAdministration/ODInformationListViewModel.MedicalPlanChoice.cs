/*
 * Rebuilds a registration's selected items, exam summaries, charge lines and result-detail rows
 * whenever a medical plan is ticked or unticked. ChoiceMedicalPlan first replaces each derived
 * collection with an empty one. For a ticked plan, it expands the plan's item codes, fetched from
 * _medicalPlanClientServices, into entries in all of these outputs, and expands each combination
 * item into child result rows drawn from CombinationDetails and ProjectCodeDtos. Items the user
 * picked separately in RegisterInfoRecordDto.SelectedProjectCodes are then appended as custom
 * items, except those the plan already covers, which are dropped from that list and unchecked in
 * the combination lists. With the plan unticked, only the custom items are rebuilt, from shared
 * view-model lists that must already be loaded.
 */
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Project;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 当前选中的套餐项目
        /// </summary>
        public void ChoiceMedicalPlan(MedicalPlanTypeDTO medicalPlanTypeDto)
        {
            // medicalPlanTypeDto must not be null, because its IsChecked is read straight away.
            // SelectedMedicalPlan follows every call, ticked or not, while the record's plan is
            // set only for a ticked plan. Unticking therefore leaves the record with no plan but
            // keeps the unticked one as SelectedMedicalPlan.
            SelectedMedicalPlan = medicalPlanTypeDto;
            // The record holds the plan only while it is ticked. Later code reads
            // RegisterInfoRecordDto.MedicalPlanTypeDto to know whether a plan applies.
            if (medicalPlanTypeDto.IsChecked)
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = medicalPlanTypeDto;
            }
            else
            {
                RegisterInfoRecordDto.MedicalPlanTypeDto = null;
            }
            // Each derived collection is replaced with a new empty instance rather than cleared.
            // The output is rebuilt from scratch on every call, so nothing from a previously
            // chosen plan or an earlier call carries over.
            SelectedItems = new ObservableCollection<PEItemCodeDTO>();
            SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
            RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
            // ChargeDetailedDtos belongs to the view model itself, not to RegisterInfoRecordDto,
            // yet it is rebuilt in step with the record's lists.
            ChargeDetailedDtos = new List<DTO.BookingSystem.Charge.ChargeDetailedDTO>();
            RegisterInfoRecordDto.MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>();
            // Only a ticked plan expands its own items. The else branch further down rebuilds just
            // the custom selections.
            if (medicalPlanTypeDto.IsChecked)
            {
                if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos == null)
                {
                    RegisterInfoRecordDto.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                }

                if (RegisterInfoRecordDto.MedicalSummaryDtos == null)
                {
                    RegisterInfoRecordDto.MedicalSummaryDtos = new List<MedicalSummaryDTO>();
                }

                if (ChargeDetailedDtos == null)
                {
                    ChargeDetailedDtos = new List<DTO.BookingSystem.Charge.ChargeDetailedDTO>();
                }

                //获取之前的列表

                var medicalPlanDtoAuxiliary = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                //将之前已选中的设置为未选择
                var checkedItem = MedicalPlanDtolist.FirstOrDefault(q => q.IsChecked && q.MedicalPlanCode != medicalPlanTypeDto.MedicalPlanCode);
                // Only the first other plan found ticked in MedicalPlanDtolist is unticked. The
                // new plan is left as the single ticked one when at most one other was ticked
                // before this call.
                if (checkedItem != null)
                {
                    checkedItem.IsChecked = false;
                }

                // Fetches the plan's item list from the service by plan code. Each returned
                // entry's ItemCode is matched against ItemNumber in the lookup lists below.
                var dblMedicalPlanDetails = _medicalPlanClientServices.GetProductByMedicalPlanCode(medicalPlanTypeDto.MedicalPlanCode);
                // MedicalPlanDtos is replaced with the copy taken at the start of this branch,
                // sorted ascending by DisplayOrder, so the plan list ends up in display order.
                MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(medicalPlanDtoAuxiliary.OrderBy(q => q.DisplayOrder));

                //将套餐的项目组建成项目集合
                foreach (var medicalPlan in dblMedicalPlanDetails)
                {
                    // SelectedItemsKeep starts empty on each call and gains only plan items inside
                    // this loop. This check therefore skips an item code that appears more than
                    // once in the plan's details; a count of zero means the code has not been
                    // added yet.
                    if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlan?.ItemCode).Count() == 0)
                    {
                        //字典中有目标项目,就将项目对象抽出保存到已选列表和备份已选列表中
                        var ProjectCode = ProjectCodeKeepList.FirstOrDefault(q => q.ItemNumber == medicalPlan.ItemCode);
                        // A plan item with no entry in ProjectCodeKeepList is skipped without
                        // notice. It produces no selected item and no summary, charge or result
                        // rows.
                        if (ProjectCode == null)
                        {
                            continue;
                        }
                        // The lookup object itself is tagged and added, not a copy. SelectedItems,
                        // SelectedItemsKeep and MedicalPlanProjectCodeDtos share that one
                        // instance, and the "套餐" tag stays on the ProjectCodeKeepList entry after
                        // this call.
                        ProjectCode.ProjectType = "套餐";
                        SelectedItems.Add(ProjectCode);
                        SelectedItemsKeep.Add(ProjectCode);
                        // MedicalPlanProjectCodeDtos is what the custom-item loop below checks
                        // against to decide whether a user-picked item is already part of the
                        // plan.
                        RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(ProjectCode);

                        //检查单
                        MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            SettlementMark = "0",
                            PictureStatus = Infrastructure.Common.Extensions.ExtensionsConvert.EnumValueToString(WebFramework.Enums.PictureStatusEnum.UNSELECTED),
                            CombinationNumber = ProjectCode.ItemNumber,
                            DepartmentCode = ProjectCode.DepartmentCode
                        };
                        // One summary row per item, marked unsettled with SettlementMark "0" and
                        // an UNSELECTED picture status. It is keyed by the item number as
                        // CombinationNumber and uses the registration's PECode, so
                        // MedicalRegisterDto must be set.
                        RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                        //处理收费单
                        var chargeDS = new DTO.BookingSystem.Charge.ChargeDetailedDTO
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ItemCode = ProjectCode.ItemNumber,
                            ItemName = ProjectCode.EntryName,
                            YSJE = ProjectCode.UnitPrice.ToString(),
                            ItemType = "2",
                            DeptCode = ProjectCode.DepartmentCode,
                            PackageNumber = medicalPlanTypeDto.MedicalPlanCode
                        };
                        // Plan charge lines carry the plan code in PackageNumber, which the
                        // custom-item charge lines leave unset. The receivable amount YSJE is the
                        // item's unit price turned into text, and ItemType is fixed at "2".
                        ChargeDetailedDtos.Add(chargeDS);

                        //体检结果详情数据（体检团队项目）
                        var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                        {
                            PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                            ProjectNumber = ProjectCode.ItemNumber,
                            CombinationCode = ProjectCode.ItemNumber,
                            EntryName = ProjectCode.EntryName,
                            DepartmentCode = ProjectCode.DepartmentCode,
                            Result = ProjectCode.DefaultResults,
                            IsCombination = "1"
                        };
                        // The parent result row, flagged IsCombination "1", is added only when no
                        // row with the same ProjectNumber exists yet. A child row of an earlier
                        // combination may already hold this number.
                        if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                        {
                            RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                        }

                        //获取项目组合
                        foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == ProjectCode.ItemNumber))
                        {
                            //加载子项目到字典数据
                            var combinationChiProjectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                            // Child items are looked up in ProjectCodeDtos, not
                            // ProjectCodeKeepList. A child missing there, or already present as a
                            // row, is skipped. A project shared by two combinations therefore
                            // yields one row, attributed to whichever combination was processed
                            // first.
                            if ((combinationChiProjectCode != null) && (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null))
                            {
                                //体检结果详情数据
                                var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                {
                                    PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                    ProjectNumber = combinationDetail.ProjectNumber,
                                    CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                    EntryName = combinationChiProjectCode.EntryName,
                                    ProjectUnit = combinationChiProjectCode.ProjectUnit,
                                    IsCombination = combinationChiProjectCode.Combination,
                                    DisplayOrder = combinationChiProjectCode.DisplayOrder,
                                    DepartmentCode = combinationChiProjectCode.DepartmentCode,
                                    Result = combinationChiProjectCode.DefaultResults,
                                    CombinationOrder = combinationChiProjectCode.DisplayOrder,
                                };
                                // 参考值
                                if (medicalRecordDetailDto.ReferenceRange == null)
                                {
                                    // A reference range is written only when at least one limit is
                                    // positive, formatted with one decimal each. For example,
                                    // lower 3.5 and upper 5 give "3.5-5.0", and lower 0 and upper
                                    // 10 give "0.0-10.0". With both limits zero or below, no range
                                    // is set here.
                                    if (combinationChiProjectCode.ReferenceUpperLimit > 0 || combinationChiProjectCode.ReferenceLowerLimit > 0)
                                    {
                                        medicalRecordDetailDto.ReferenceRange = combinationChiProjectCode.ReferenceLowerLimit.ToString("0.0") + "-" + combinationChiProjectCode.ReferenceUpperLimit.ToString("0.0");
                                    }
                                }

                                if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                {
                                    RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                }
                            }
                        }
                    }
                }

                //将选择的自选项目增加到列表中
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                {
                    // SelectedProjectCodes is iterated through a copy because entries covered by
                    // the plan are removed from the original inside the loop. Removing from the
                    // list being enumerated would throw.
                    var selectedProjectCodes = new List<PEItemCodeDTO>(RegisterInfoRecordDto.SelectedProjectCodes);
                    foreach (var SelectedProjectCode in selectedProjectCodes)
                    {
                        //项目也在套餐项目中，说明是套餐项目
                        if (RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                        {
                            // An item the plan already contains is retagged "套餐" and dropped from
                            // the custom list instead of being added twice.
                            // MedicalPlanProjectCodeDtos also holds custom items added earlier in
                            // this loop, so a repeated custom code is dropped the same way.
                            SelectedProjectCode.ProjectType = "套餐";
                            // combinationList is a new collection holding the same item objects as
                            // CombinationList. Setting IsChecked on its element also changes the
                            // element CombinationList holds, and assigning it back replaces the
                            // collection instance behind the property.
                            var combinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                            //取消组合项目的选中状态
                            var combinationKeep = CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                            // The item is unchecked in CombinationKeepList first. In
                            // CombinationList it is unchecked only when present there, and an item
                            // absent from CombinationKeepList is not touched in either list.
                            if (combinationKeep != null)
                            {
                                CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = false;
                                if (combinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                {
                                    combinationList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = false;
                                    CombinationList = combinationList;
                                }
                            }

                            //移除套餐项目
                            RegisterInfoRecordDto.SelectedProjectCodes.Remove(SelectedProjectCode);
                        }
                        else
                        {
                            // Items not covered by the plan are tagged "自选" and get the same
                            // summary, charge and result rows as plan items. These are built from
                            // the selected object itself rather than from a ProjectCodeKeepList
                            // lookup.
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                            //检查单
                            MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                SettlementMark = "0",
                                PictureStatus = Infrastructure.Common.Extensions.ExtensionsConvert.EnumValueToString(WebFramework.Enums.PictureStatusEnum.UNSELECTED),
                                CombinationNumber = SelectedProjectCode.ItemNumber,
                                DepartmentCode = SelectedProjectCode.DepartmentCode
                            };
                            // The summary row follows the plan-item rule: unsettled, UNSELECTED
                            // picture status, keyed by the custom item's number.
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                            //处理收费单
                            var chargeDS = new DTO.BookingSystem.Charge.ChargeDetailedDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ItemCode = SelectedProjectCode.ItemNumber,
                                ItemName = SelectedProjectCode.EntryName,
                                YSJE = SelectedProjectCode.UnitPrice.ToString(),
                                ItemType = "2",
                                DeptCode = SelectedProjectCode.DepartmentCode
                            };
                            // Custom charge lines have no PackageNumber because they belong to no
                            // plan. The amount is still the item's unit price as text.
                            ChargeDetailedDtos.Add(chargeDS);

                            //体检结果详情数据（体检团队项目）
                            var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ProjectNumber = SelectedProjectCode.ItemNumber,
                                CombinationCode = SelectedProjectCode.ItemNumber,
                                EntryName = SelectedProjectCode.EntryName,
                                DepartmentCode = SelectedProjectCode.DepartmentCode,
                                Result = SelectedProjectCode.DefaultResults,
                                IsCombination = "1"
                            };
                            // As for plan items, the parent row is skipped when a row with this
                            // ProjectNumber was already added, for instance as a child of an
                            // earlier combination.
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                            {
                                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                            }

                            //获取项目组合
                            foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber))
                            {
                                //加载子项目到字典数据
                                var combinationChiProjectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                // Children again come from ProjectCodeDtos. A child already
                                // present from a plan item or an earlier custom item is not added
                                // a second time.
                                if ((combinationChiProjectCode != null) && (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null))
                                {
                                    //体检结果详情数据
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = combinationChiProjectCode.EntryName,
                                        ProjectUnit = combinationChiProjectCode.ProjectUnit,
                                        IsCombination = combinationChiProjectCode.Combination,
                                        DisplayOrder = combinationChiProjectCode.DisplayOrder,
                                        Result = combinationChiProjectCode.DefaultResults,
                                        DepartmentCode = combinationChiProjectCode.DepartmentCode,
                                        CombinationOrder = combinationChiProjectCode.DisplayOrder,
                                    };
                                    // 参考值
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        // The range uses the same one-decimal rule as for plan
                                        // children and is left unset when neither limit is
                                        // positive.
                                        if (combinationChiProjectCode.ReferenceUpperLimit > 0 || combinationChiProjectCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = combinationChiProjectCode.ReferenceLowerLimit.ToString("0.0") + "-" + combinationChiProjectCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no plan ticked, every entry of SelectedProjectCodes is rebuilt as a custom
                // item. The original list is enumerated directly because nothing is removed in
                // this branch. Duplicate codes each get their own selected, summary and charge
                // entries, while result rows stay deduplicated by ProjectNumber.
                if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                    foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                    {
                        {
                            SelectedProjectCode.ProjectType = "自选";
                            SelectedItems.Add(SelectedProjectCode);
                            SelectedItemsKeep.Add(SelectedProjectCode);
                            RegisterInfoRecordDto.MedicalPlanProjectCodeDtos.Add(SelectedProjectCode);

                            //检查单
                            MedicalSummaryDTO medicalSummary = new MedicalSummaryDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                SettlementMark = "0",
                                PictureStatus = Infrastructure.Common.Extensions.ExtensionsConvert.EnumValueToString(WebFramework.Enums.PictureStatusEnum.UNSELECTED),
                                CombinationNumber = SelectedProjectCode.ItemNumber,
                                DepartmentCode = SelectedProjectCode.DepartmentCode
                            };
                            // One unsettled summary row per custom item, keyed by its item number,
                            // as in the ticked branch.
                            RegisterInfoRecordDto.MedicalSummaryDtos.Add(medicalSummary);
                            //处理收费单
                            var chargeDS = new DTO.BookingSystem.Charge.ChargeDetailedDTO
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ItemCode = SelectedProjectCode.ItemNumber,
                                ItemName = SelectedProjectCode.EntryName,
                                ItemType = "2",
                                YSJE = SelectedProjectCode.UnitPrice.ToString(),
                                DeptCode = SelectedProjectCode.DepartmentCode
                            };
                            // Charge line without PackageNumber, matching custom items in the
                            // ticked branch, since no plan applies here.
                            ChargeDetailedDtos.Add(chargeDS);

                            //体检结果详情数据（体检团队项目）
                            var medicalRecordDetailParentDto = new MedicalRecordDetailDTO()
                            {
                                PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                ProjectNumber = SelectedProjectCode.ItemNumber,
                                CombinationCode = SelectedProjectCode.ItemNumber,
                                EntryName = SelectedProjectCode.EntryName,
                                DepartmentCode = SelectedProjectCode.DepartmentCode,
                                Result = SelectedProjectCode.DefaultResults,
                                IsCombination = "1"
                            };
                            // The parent row is added only once per ProjectNumber, so a code that
                            // also appears as a child of an earlier combination keeps that earlier
                            // row.
                            if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailParentDto.ProjectNumber) == null)
                            {
                                RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailParentDto);
                            }

                            //获取项目组合
                            foreach (var combinationDetail in CombinationDetails.Where(q => q.CombinationNumber == SelectedProjectCode.ItemNumber))
                            {
                                //加载子项目到字典数据
                                var combinationChiProjectCode = ProjectCodeDtos.FirstOrDefault(q => q.ItemNumber == combinationDetail.ProjectNumber);
                                // A child absent from ProjectCodeDtos, or already present as a
                                // row, is skipped, so each project number appears at most once
                                // among the result rows.
                                if ((combinationChiProjectCode != null) && (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == combinationDetail.ProjectNumber) == null))
                                {
                                    //体检结果详情数据
                                    var medicalRecordDetailDto = new MedicalRecordDetailDTO()
                                    {
                                        PECode = RegisterInfoRecordDto.MedicalRegisterDto.PECode,
                                        ProjectNumber = combinationDetail.ProjectNumber,
                                        CombinationCode = combinationDetail.CombinationNumber.ToString(),
                                        EntryName = combinationChiProjectCode.EntryName,
                                        ProjectUnit = combinationChiProjectCode.ProjectUnit,
                                        IsCombination = combinationChiProjectCode.Combination,
                                        Result = combinationChiProjectCode.DefaultResults,
                                        DisplayOrder = combinationChiProjectCode.DisplayOrder,
                                        DepartmentCode = combinationChiProjectCode.DepartmentCode,
                                        CombinationOrder = combinationChiProjectCode.DisplayOrder
                                    };
                                    // 参考值
                                    if (medicalRecordDetailDto.ReferenceRange == null)
                                    {
                                        // A reference range is set only when a limit is positive.
                                        // For example, lower 0 and upper 7.25 give "0.0-7.3" with
                                        // one-decimal formatting.
                                        if (combinationChiProjectCode.ReferenceUpperLimit > 0 || combinationChiProjectCode.ReferenceLowerLimit > 0)
                                        {
                                            medicalRecordDetailDto.ReferenceRange = combinationChiProjectCode.ReferenceLowerLimit.ToString("0.0") + "-" + combinationChiProjectCode.ReferenceUpperLimit.ToString("0.0");
                                        }
                                    }

                                    if (RegisterInfoRecordDto.MedicalRecordDetailDtos.FirstOrDefault(q => q.ProjectNumber == medicalRecordDetailDto.ProjectNumber) == null)
                                    {
                                        RegisterInfoRecordDto.MedicalRecordDetailDtos.Add(medicalRecordDetailDto);
                                    }
                                }
                            }
                        }
                    }
            }

            //是否存在无效项目
            if (SelectedItems.FirstOrDefault(q => q.Sign == "1") != null)
            {
                // A warning appears when any selected item, from the plan or custom, has Sign "1".
                // The OKCancel result is not read, so either button only closes the dialog and the
                // rebuilt collections stay as they are.
                System.Windows.Forms.MessageBox.Show("选择的项目中有已经无效项目", "对话框标题", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            }
        }
    }
}
