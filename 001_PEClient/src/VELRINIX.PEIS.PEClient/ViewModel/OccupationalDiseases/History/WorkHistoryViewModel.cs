/*
 * Backs a window for editing one work-history record, including a two-level hazard-factor checkbox
 * tree. InitAsync loads every code dictionary entry, builds a tree from the root entries, and
 * keeps the root named "危害因素" as RiskFactorsList. It also loads the children of the "FHCS" entry
 * as ProtectiveMeasuresList. InitAsync(record) loads these first if needed, then clears the tree's
 * check marks, re-checks them from the record's comma-separated RiskFactors codes, and defaults
 * unset dates. SelectRiskFactorsCmd rebuilds RiskFactorsText and RiskFactors from the checked
 * nodes, and SaveCmd copies that text into RiskFactorsName before saving.
 */
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.MedicalHistory;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.History
{
    public class WorkHistoryViewModel :BaseViewModel
    {
        PECodeDictClientServices _codeDictClientServices;

        WorkHistoryClientServices _workHistoryClientServices;

        #region Property

        private RelayCommand<CodeDictTreeModel> _selectRiskFactorsCmd;

        private RelayCommand<Window> _saveCmd;

        /// <summary>
        /// Comma-joined names of the checked hazard factors, shown in the view and saved as
        /// RiskFactorsName.
        /// </summary>
        private string _RiskFactorsText;

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        private List<PECodeDictDTO> _protectiveMeasuresList = new List<PECodeDictDTO>();

        

        /// <summary>
        /// Starts as an empty model whose Name is null; InitAsync(record) treats a null Name as
        /// "dictionary not loaded yet".
        /// </summary>
        private CodeDictTreeModel _riskFactorsList = new CodeDictTreeModel();

        private WorkHistoryRecordDTO _workHistoryRecordDto = new WorkHistoryRecordDTO();

        #endregion

        #region Property

        public WorkHistoryViewModel(PECodeDictClientServices codeDictClientServices, WorkHistoryClientServices workHistoryClientServices)
        {
            _codeDictClientServices = codeDictClientServices;
            _workHistoryClientServices = workHistoryClientServices;
        }

        public async Task InitAsync()
        {
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();


            ObservableCollection<CodeDictTreeModel> treeSelectModels = new ObservableCollection<CodeDictTreeModel>();

            // Root entries are those with ParentId 0, and the whole tree is built below them in
            // one recursive pass.
            treeSelectModels = treeSelects(CodeDictList.Where(q => q.ParentId == 0).ToList());


            ProtectiveMeasuresList = GetPECodeDictDtoByPidPinyin("FHCS");
            // FirstOrDefault yields null when no root carries this exact name.
            RiskFactorsList = treeSelectModels.Where(q => q.Name == "危害因素").FirstOrDefault();
        }

        /// <summary>
        /// 通过父级获取数据字典
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            string codeDictDto = CodeDictList.Where(q => q.PinyinCode == pinyin).FirstOrDefault()?.Id.ToInt().ToString();
            if (codeDictDto == null)
            {
                return new List<PECodeDictDTO>();
            }
            return CodeDictList.Where(q => q.ParentId == long.Parse(codeDictDto)).ToList();

        }

        /// <summary>
        /// 根据父级构建数据字典树
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<CodeDictTreeModel> treeSelects(List<PECodeDictDTO> query)
        {
            // For each entry it scans the full CodeDictList for entries whose ParentId equals that
            // entry's Id and recurses into them. For example, root A (Id 1) with children B and C
            // (ParentId 1), where C has child D, becomes A{B, C{D}}.
            ObservableCollection<CodeDictTreeModel> tree = new ObservableCollection<CodeDictTreeModel>();

            for (int i = 0; i < query.Count; i++)
            {
                List<PECodeDictDTO> treeSelectModel1 = new List<PECodeDictDTO>();
                CodeDictTreeModel treeSelectModel = new CodeDictTreeModel();
                treeSelectModel1 = CodeDictList.Where(q => q.ParentId == query[i].Id).ToList();
                treeSelectModel.Id = query[i].Id;
                treeSelectModel.Name = query[i].DictName;
                treeSelectModel.DictCode = query[i].DictCode;
                if (treeSelectModel1.Count != 0)
                {
                    treeSelectModel.Children = treeSelects(treeSelectModel1);
                }
                else
                {
                    // Leaves get null rather than an empty collection, and the traversal code in
                    // InitAsync(record) and SelectRiskFactorsCmd tells leaves from groups by
                    // testing for null.
                    treeSelectModel.Children = null;
                }
                tree.Add(treeSelectModel);
            }

            return tree;
        }


        public async Task InitAsync(WorkHistoryRecordDTO workHistoryRecordDto)
        {
            // Loads the dictionary and tree on demand when this overload is called before the
            // parameterless InitAsync.
            if (RiskFactorsList.Name == null)
            {
                await InitAsync();
            }

            // A null record leaves the tree, text and current record unchanged.
            if (workHistoryRecordDto != null)
            {
                List<string> RiskFactors = new List<string>();
                if (workHistoryRecordDto.RiskFactors != null)
                {
                    //危害因素ID
                    RiskFactors = workHistoryRecordDto.RiskFactors.Split(",").Where(q => q != "").ToList();
                }
    
                //显示文字
                RiskFactorsText = workHistoryRecordDto.RiskFactorsName;
                //选中效果！
                ObservableCollection<CodeDictTreeModel> riskFactorsList = RiskFactorsList.Children;
                // Clears check marks on the first two levels of the hazard tree, both groups and
                // their children, so marks left by a previously edited record do not carry over.
                foreach (var i in riskFactorsList)
                {
          
                    if (i.Children != null)
                    {
                        foreach (var j in i.Children)
                        {
                            i.IsChecked = false;
                            j.IsChecked = false;
                        }
                    }
                    else
                    {
                        i.IsChecked = false;
                    }
           
                }

                // For each stored code, a top-level leaf with that DictCode is checked. A
                // second-level child with that DictCode is checked together with its parent group.
                // For example, code "B02" under group G checks both G and B02.
                foreach (var Factor in RiskFactors)
                {
                    riskFactorsList = RiskFactorsList.Children;
                    if (riskFactorsList != null)
                    {
                        foreach (var i in riskFactorsList)
                        {
                            if (i.Children == null)
                            {
                                // This searches the whole top level rather than just i, and it
                                // repeats once for each leaf at that level, so every matching leaf
                                // ends up checked.
                                if (riskFactorsList.Where(q => q.DictCode == Factor).FirstOrDefault() != null)
                                {
                                    riskFactorsList.Where(q => q.DictCode == Factor).FirstOrDefault().IsChecked = true;
                                }                              
                            }
                            else
                            {
                                if (i.Children.Where(q => q.DictCode == Factor).FirstOrDefault() != null)
                                {
                                    i.IsChecked = true;
                                    i.Children.Where(q => q.DictCode == Factor).FirstOrDefault().IsChecked = true;
                                }                               
                            }
                        }
                    }
                }
                // Unset start and end dates (DateTime.MinValue) default to the current time before
                // the record is shown.
                if (workHistoryRecordDto.StartDateTime == new DateTime())
                {
                    workHistoryRecordDto.StartDateTime = DateTime.Now;
                }

                if (workHistoryRecordDto.EndDateTime == new DateTime())
                {
                    workHistoryRecordDto.EndDateTime = DateTime.Now;
                }
                // Assigned last, so the property-change notification carries the record with its
                // adjusted dates.
                WorkHistoryRecordDto = workHistoryRecordDto;
            }
            
         

        }
              

        #endregion

        #region Command

        public RelayCommand<CodeDictTreeModel> SelectRiskFactorsCmd
        {
            get
            {
                return _selectRiskFactorsCmd ??
                    (_selectRiskFactorsCmd = new RelayCommand<CodeDictTreeModel>(async (header) =>
                    {
                        // Both outputs are cleared and rebuilt from the current check marks on
                        // every invocation, so unchecking a node drops it from the result.
                        RiskFactorsText = "";
                        WorkHistoryRecordDto.RiskFactors = WorkHistoryRecordDto.RiskFactors = "";
                        List<CodeDictTreeModel> isChecked = new List<CodeDictTreeModel>();
                        // Collects the checked children of each group and the checked top-level
                        // leaves. A checked group contributes only its checked children, not
                        // itself.
                        foreach (var i in RiskFactorsList.Children)
                        {
                            if (i.Children != null)
                            {
                                isChecked.AddRange(i.Children.Where(q=>q.IsChecked).ToList());
                            }
                            else
                            {
                                if (i.IsChecked)
                                {
                                    isChecked.Add(i);
                                }
                            }
                        }
                        
                        
                        if (isChecked.Count > 0)
                        {
                            // For checked nodes X (code A01) and Y (code B02), this builds
                            // RiskFactorsText "X,Y," and RiskFactors "A01,B02,". The RiskFactors
                            // value keeps its trailing comma, which the split in InitAsync(record)
                            // drops again.
                            foreach (var i in isChecked)
                            {
                                //危害因素文字显示
                                RiskFactorsText += i.Name + ",";

                                //危害因素选中值
                                WorkHistoryRecordDto.RiskFactors = WorkHistoryRecordDto.RiskFactors += i.DictCode + ",";
                            }
                        }


                        if(RiskFactorsText!= "")
                        {
                            // Trims the trailing comma from the display text only; "X,Y," becomes
                            // "X,Y".
                            RiskFactorsText = RiskFactorsText.Substring(0, RiskFactorsText.Length - 1);
                        }


                    }));
            }
        }

        public RelayCommand<Window> SaveCmd
        {
            get
            {
                return _saveCmd ??
                    (_saveCmd = new RelayCommand<Window>(async (header) =>
                    {
                        // Copies the display text onto the record so the names are saved alongside
                        // the codes and can be shown again by InitAsync(record).
                        WorkHistoryRecordDto.RiskFactorsName = RiskFactorsText;
                        var result = await _workHistoryClientServices.SaveWorkHistoryRecord(WorkHistoryRecordDto); 
                        if (result.Success)
                        {
     
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                            header.Close();
                        }else
                        {

                            // On failure the window stays open, so the user can retry.
                            NotificationExtensions.FailNotificationWindow("提示", "保存失败");
                        }
                    }));
            }
        }

        #endregion

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get => _codeDictList;
            set
            {
                _codeDictList = value;
                RaisePropertyChanged(() => CodeDictList);
            }
        }


        public virtual List<PECodeDictDTO> ProtectiveMeasuresList
        {
            get => _protectiveMeasuresList;
            set
            {
                _protectiveMeasuresList = value;
                RaisePropertyChanged(() => ProtectiveMeasuresList);
            }
        }
        public virtual CodeDictTreeModel RiskFactorsList
        {
            get => _riskFactorsList;
            set
            {
                _riskFactorsList = value;
                RaisePropertyChanged(() => RiskFactorsList);
            }
        }

        public virtual WorkHistoryRecordDTO WorkHistoryRecordDto
        {
            get => _workHistoryRecordDto;
            set
            {
                _workHistoryRecordDto = value;
                RaisePropertyChanged(() => WorkHistoryRecordDto);
            }
        }

        public virtual string RiskFactorsText
        {
            get => _RiskFactorsText;
            set
            {
                _RiskFactorsText = value;
                RaisePropertyChanged(() => RiskFactorsText);
            }
        }







    }
}
