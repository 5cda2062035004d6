/*
 * Drives a questionnaire-filling screen. Init loads the template list and the full combination
 * list. DetailedTemplateCmd turns a chosen template into one EFormTemplateModel per linked
 * question, each holding that question and its sorted answer items. SaveCmd reads what the view
 * has written into those models back out as answer records sharing one form number, then saves
 * them. It then fills ItemComboList with the combinations linked to the chosen answers.
 * SelectItemComboCmd and ChekAllCmd act on that combination list, and IsDetermine reports whether
 * the dialog was closed by confirming.
 */
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.EForm;

namespace VELRINIX.PEIS.PEClient.ViewModel.EFrom
{
    /// <summary>
    /// 填写问卷
    /// </summary>
    public class FillInEFromViewModel : ViewModelBase
    {
        /// <summary>
        /// 问卷模板服务
        /// </summary>
        private EFormTemplateClientServices _eformTemplateClientServices;

        /// <summary>
        /// 问卷问题服务
        /// </summary>
        private EFromQuestionClientServices _efromQuestionClientServices;

        /// <summary>
        /// 问卷模板与题目关联服务
        /// </summary>
        private EFormTemplateRelationClientServices _eformTemplateRelationClientServices;
        
        /// <summary>
        /// 问卷答案服务
        /// </summary>
        private EFromAnswerItemClientServices _efromAnswerItemClientServices;
        
        /// <summary>
        /// 问卷记录服务
        /// </summary>
        private EFromAnswerRecordClientServices _efromAnswerRecordClientServices;
        
        /// <summary>
        /// 问卷组合项目服务
        /// </summary>
        private EFromAnswerItemComboClientServices _efromAnswerItemComboClientServices;

        /// <summary>
        /// 组合项目服务
        /// </summary>
        private MedicalPlanClientServices _medicalPlanClientServices;

        /// <summary>
        /// 查看模板详细
        /// </summary>
        private DelegateCommand<EFormTemplateDTO> _detailedTemplateCmd;
        
        /// <summary>
        /// 选择咨询项组合命令
        /// </summary>
        private DelegateCommand<Window> _selectItemComboCmd ;
        
        /// <summary>
        /// 全选命令
        /// </summary>
        private DelegateCommand<System.Windows.Controls.CheckBox> _chekAllCmd ;
        
        /// <summary>
        /// 保存命令
        /// </summary>
        private DelegateCommand<EFormTemplateDTO> _saveCmd;
        
        /// <summary>
        /// Set by the caller before SaveCmd runs; its value is copied unchanged into the
        /// CertificatesNo of every saved answer record.
        /// </summary>
        public string CertificatesNo;
        
        /// <summary>
        /// Becomes true only in SelectItemComboCmd, just before the window closes, and Init resets
        /// it to false. A caller can read it after the dialog closes to tell a confirmed selection
        /// from any other way of closing.
        /// </summary>
        public bool IsDetermine = false;

        /// <summary>
        /// 问卷模板
        /// </summary>
        private ObservableCollection<EFormTemplateDTO> _templateList = new ObservableCollection<EFormTemplateDTO>();
        
        /// <summary>
        /// 问题列表
        /// </summary>
        private ObservableCollection<EFormQuestionDTO> _questionList = new ObservableCollection<EFormQuestionDTO>();
        
        /// <summary>
        /// 当前问卷模板
        /// </summary>
        private EFormTemplateDTO _eformTemplateDto = new EFormTemplateDTO();
        
        /// <summary>
        /// 问卷模板与题目关联
        /// </summary>
        private List<EFormTemplateRelationDTO> _efromTemplateRelationList = new List<EFormTemplateRelationDTO>();
        
        /// <summary>
        /// 问题列表
        /// </summary>
        private ObservableCollection<EFormTemplateModel> _eformTemplateList = new ObservableCollection<EFormTemplateModel>();
        
        /// <summary>
        /// 咨询项组合列表
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _itemComboList = new ObservableCollection<PEItemCodeDTO>();
        
        /// <summary>
        /// 组合项目列表
        /// </summary>
        private ObservableCollection<PEItemCodeDTO> _combinationList = new ObservableCollection<PEItemCodeDTO>();
        
        /// <summary>
        /// 问卷名称
        /// </summary>
        private string _title = "";

        /// <summary>
        /// All seven services are stored before Init is called, because Init uses the template and
        /// medical plan services at once.
        /// </summary>
        public FillInEFromViewModel(EFormTemplateClientServices eformTemplateClientServices, EFromQuestionClientServices efromQuestionClientServices, EFormTemplateRelationClientServices eformTemplateRelationClientServices, EFromAnswerItemClientServices efromAnswerItemClientServices, EFromAnswerRecordClientServices efromAnswerRecordClientServices, EFromAnswerItemComboClientServices efromAnswerItemComboClientServices, MedicalPlanClientServices medicalPlanClientServices)
        {
            _eformTemplateClientServices = eformTemplateClientServices;
            _efromQuestionClientServices = efromQuestionClientServices;
            _eformTemplateRelationClientServices = eformTemplateRelationClientServices;
            _efromAnswerItemClientServices = efromAnswerItemClientServices;
            _efromAnswerRecordClientServices = efromAnswerRecordClientServices;
            _efromAnswerItemComboClientServices = efromAnswerItemComboClientServices;
            _medicalPlanClientServices = medicalPlanClientServices;
            // Init is async void, so the constructor returns before the template list arrives;
            // TemplateList is filled later and the view learns of it through the property change.
            Init();
        }
        
        /// <summary>
        /// 问卷列表
        /// </summary>
        public async void Init()
        {
            // Template loading is awaited, but the combination list below is fetched through a
            // plain synchronous call.
            var templateResult = await _eformTemplateClientServices.GetTemplateList();
            TemplateList = new ObservableCollection<EFormTemplateDTO>(templateResult);
            // Clears the current template so no stale selection remains until DetailedTemplateCmd
            // sets one.
            EFormTemplateDto = null;
            EFormTemplateList = new ObservableCollection<EFormTemplateModel>();
            // CombinationList is the lookup table SaveCmd uses to turn an answer's combo codes
            // into PEItemCodeDTO entries, matched by ItemNumber.
            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
            ItemComboList = new ObservableCollection<PEItemCodeDTO>();
            // Resets the confirmation flag so a reused view model does not report an earlier
            // confirmation.
            IsDetermine = false;
        }
        
        /// <summary>
        /// 查看模板详细
        /// </summary>
        public DelegateCommand<EFormTemplateDTO> DetailedTemplateCmd
        {
            // The command is created on first access and cached in the backing field, so bindings
            // always get the same instance.
            get { return _detailedTemplateCmd ?? (_detailedTemplateCmd = new DelegateCommand<EFormTemplateDTO>(async eformTemplateDto =>
            {
                EFormTemplateDto = eformTemplateDto;
                // Fetches every question, not just this template's, and sorts them by Sort; the
                // relations below pick out the questions that belong to the template.
                var questionResult = await _efromQuestionClientServices.GetQuestionList();
                QuestionList = new ObservableCollection<EFormQuestionDTO>(questionResult.OrderBy(q=>q.Sort));
                // Relations are looked up by the Id of the template passed in as the command
                // parameter.
                EFromTemplateRelationList = await _eformTemplateRelationClientServices.GetEFromTemplateRelationList(EFormTemplateDto.Id);
                // A new empty collection is assigned first, so the view drops the previous
                // template's questions while the answer items load.
                EFormTemplateList = new ObservableCollection<EFormTemplateModel>();
                foreach (var efromTemplateRelation in EFromTemplateRelationList)
                {
                    // Each model starts with a blank question and an empty answer list. If a
                    // relation points to a question that is not in QuestionList, the model is
                    // still added with those blanks.
                    var eformTemplateModel = new EFormTemplateModel();
                    eformTemplateModel.EFormQuestionDto = new EFormQuestionDTO();
                    eformTemplateModel.EFromAnswerItemList = new ObservableCollection<EFromAnswerItemDTO>();
                    eformTemplateModel.EFormTemplateDto = EFormTemplateDto;
                    var eformQuestion = QuestionList.FirstOrDefault(q => q.Id == efromTemplateRelation.QuestionId);
                    if (eformQuestion != null)
                    {
                        eformTemplateModel.EFormQuestionDto = eformQuestion;
                        // Answer items are fetched one question at a time, awaiting each call in
                        // turn, and added in ascending Sort order.
                        var answerItems =await _efromAnswerItemClientServices.GetAnswerItemList(eformQuestion.Id);
                        foreach (var efromAnswerItem in new ObservableCollection<EFromAnswerItemDTO>(answerItems.OrderBy(q=>q.Sort)))
                        {
                            eformTemplateModel.EFromAnswerItemList.Add(efromAnswerItem);
                        }
                    }
                    EFormTemplateList.Add(eformTemplateModel);
                }

                // Relations arrive in their own order, so the models are re-sorted by question
                // Sort. Assigning a new collection raises one property change for the final list.
                EFormTemplateList = new ObservableCollection<EFormTemplateModel>(EFormTemplateList.OrderBy(q=>q.EFormQuestionDto.Sort));
            })); }
        }
        
        /// <summary>
        /// 选择咨询项组合
        /// </summary>
        public DelegateCommand<Window> SelectItemComboCmd
        {
            // Sets the flag before closing so it is already true when code waiting on the window's
            // close runs.
            get { return _selectItemComboCmd ?? (_selectItemComboCmd = new DelegateCommand<Window>(async window =>
            {
                IsDetermine = true;
                window.Close();
            })); }
        }
        
        /// <summary>
        /// 全选
        /// </summary>
        public DelegateCommand<System.Windows.Controls.CheckBox> ChekAllCmd
        {
            // Every entry in ItemComboList gets the check state of the clicked CheckBox.
            get { return _chekAllCmd ?? (_chekAllCmd = new DelegateCommand<System.Windows.Controls.CheckBox>(async checkBox =>
            {
                // The entries are placed in a new collection and assigned back below, so the
                // ItemComboList property change fires and the bound view reloads the updated
                // IsChecked values.
                var records = new ObservableCollection<PEItemCodeDTO>(ItemComboList);
                foreach (var record in records)
                {
                    record.IsChecked =  checkBox.IsChecked.Value ;
                }
                ItemComboList = records;
            })); }
        }
        
        /// <summary>
        /// 保存问卷答案和记录
        /// </summary>
        public DelegateCommand<EFormTemplateDTO> SaveCmd
        {
            // The parameter is not read; the records are built from EFormTemplateList.
            get { return _saveCmd ?? (_saveCmd = new DelegateCommand<EFormTemplateDTO>(async eformTemplateDto =>
            {
                var efromAnswerRecordList = new List<EFromAnswerRecordDTO>();
                // One 14-digit year-month-day-hour-minute-second stamp becomes the FormNo of every
                // record in this submission. Two submissions within the same second get the same
                // FormNo.
                var resultNo = DateTime.Now.ToString("yyyyMMddHHmmss");
                foreach (var eformTemplateModel in EFormTemplateList)
                {
                    // QuestionTypes 0 stores the question's own Value as a free answer with no
                    // AnswerId. Type 1 stores the first answer item marked "True". Type 2 stores
                    // one record per item marked "True". Any other type adds no record.
                    if (eformTemplateModel.EFormQuestionDto.QuestionTypes == 0)
                    {
                        	// TemplateId is taken from the template reference held by each model,
                        	// not from the command parameter.
                        	var efromAnswerRecord = new EFromAnswerRecordDTO()
                        	{
                                FormNo = resultNo,
                        		TemplateId = eformTemplateModel.EFormTemplateDto.Id,
                                CertificatesNo = CertificatesNo,
                        		QuestionId = eformTemplateModel.EFormQuestionDto.Id,
                        		AnswerId = null,
                        		ResultValue = eformTemplateModel.EFormQuestionDto.Value,
                                CreateBy = LoginUserInstanceModel.UserId,
                                CreateDate = DateTime.Now,
                                ModifiedBy = LoginUserInstanceModel.UserId,
                                ModifiedDate = DateTime.Now,
                            };
                        	efromAnswerRecordList.Add(efromAnswerRecord);
                    }
                    else if (eformTemplateModel.EFormQuestionDto.QuestionTypes == 1)
                    {
                        // Selection is recognised by the exact string "True" in the answer item's
                        // Value. If none matches, the question is left out of the save.
                        var eformAnswerItem = eformTemplateModel.EFromAnswerItemList.FirstOrDefault(q=>q.Value == "True");
                        if (eformAnswerItem != null)
                        {
                            var efromAnswerRecord = new EFromAnswerRecordDTO()
                            {
                                FormNo = resultNo,
                                TemplateId = eformTemplateModel.EFormTemplateDto.Id,
                                CertificatesNo = CertificatesNo,
                                QuestionId = eformAnswerItem.QuestionId,
                                AnswerId = eformAnswerItem.Id,
                                ResultValue = eformAnswerItem.AnswerItem,
                                CreateBy = LoginUserInstanceModel.UserId,
                                CreateDate = DateTime.Now,
                                ModifiedBy = LoginUserInstanceModel.UserId,
                                ModifiedDate = DateTime.Now,
                            };
                            efromAnswerRecordList.Add(efromAnswerRecord);
                        }
                    }
                    else if (eformTemplateModel.EFormQuestionDto.QuestionTypes == 2)
                    {
                        // For multi-choice questions every item whose Value is "True" is kept. For
                        // example, three checked items out of five produce three records with the
                        // same QuestionId and FormNo.
                        var eformAnswerItemList = eformTemplateModel.EFromAnswerItemList.Where(q=>q.Value == "True").ToList();
                        if (eformAnswerItemList != null)
                        {
                        	foreach (var eformAnswerItem in eformAnswerItemList)
                        	{
                           	 var efromAnswerRecord = new EFromAnswerRecordDTO()
                           	 {
                                 FormNo = resultNo,
                                 TemplateId = eformTemplateModel.EFormTemplateDto.Id,
                                 CertificatesNo = CertificatesNo,
                                 QuestionId = eformAnswerItem.QuestionId,
                                 AnswerId = eformAnswerItem.Id,
                                 ResultValue = eformAnswerItem.AnswerItem,
                                 CreateBy = LoginUserInstanceModel.UserId,
                                 CreateDate = DateTime.Now,
                                 ModifiedBy = LoginUserInstanceModel.UserId,
                                 ModifiedDate = DateTime.Now,
                             };
                             efromAnswerRecordList.Add(efromAnswerRecord);
                        	}
                        }
                    }
                }
                // The whole list goes to the service in one call, even when it is empty because no
                // question was answered.
                await _efromAnswerRecordClientServices.SaveEFromAnswerRecordList(efromAnswerRecordList);
                // Assigning a new empty list raises the property change once. The later Add calls
                // then reach the view as collection changes.
                ItemComboList = new ObservableCollection<PEItemCodeDTO>(); 
				foreach (var eformTemplateModel in efromAnswerRecordList)
                {
                    // Type 0 records have a null AnswerId, so only records for chosen answer items
                    // are looked up for linked combinations.
                    if (!String.IsNullOrEmpty(eformTemplateModel.AnswerId))
                    {
                        var answerItemComboList = await _efromAnswerItemComboClientServices.GetEFromAnswerItemComboList(eformTemplateModel.AnswerId);
                        if (answerItemComboList != null)
                        {
                            foreach (var answerItemCombo in answerItemComboList)
                            {
                                // A combo code with no matching ItemNumber in CombinationList is
                                // skipped.
                                var combination = CombinationList.FirstOrDefault(q => q.ItemNumber == answerItemCombo.ComboCode);
                                if (combination != null)
                                {
                                    // Entries are de-duplicated by ItemNumber. For example, if two
                                    // chosen answers both link to the same combo code, that
                                    // combination is added once.
                                    if (ItemComboList.FirstOrDefault(q => q.ItemNumber == combination.ItemNumber) == null)
                                    {
                                        ItemComboList.Add(combination);
                                    }
                                }
                            }
                        }
                    }
                }
                
                // The success notice is shown only after the save and the combination lookups have
                // finished.
                NotificationExtensions.SuccessNotificationWindow("提示", "问卷提交成功");
            })); }
        }
        
        /// <summary>
        /// 问卷模板
        /// </summary>
        public ObservableCollection<EFormTemplateDTO> TemplateList
        {
            // Each setter replaces the backing collection and raises a change notice whose name
            // string has to match the property name, or bound views will not refresh.
            set
            {
                _templateList = value;
                RaisePropertyChanged("TemplateList");
            }
            get { return _templateList; }
        }
        
        /// <summary>
        /// 问题列表
        /// </summary>
        public ObservableCollection<EFormQuestionDTO> QuestionList
        {
            set
            {
                _questionList = value;
                RaisePropertyChanged("QuestionList");
            }
            get { return _questionList; }
        }
        
        /// <summary>
        /// 当前问卷模板
        /// </summary>
        public EFormTemplateDTO EFormTemplateDto
        {
            // Init sets this to null, so it can be null until DetailedTemplateCmd assigns the
            // selected template.
            set
            {
                _eformTemplateDto = value;
                RaisePropertyChanged("EFormTemplateDto");
            }
            get { return _eformTemplateDto; }
        }
        
        /// <summary>
        /// 问卷模板与题目关联
        /// </summary>
        public List<EFormTemplateRelationDTO> EFromTemplateRelationList
        {
            set
            {
                _efromTemplateRelationList = value;
                RaisePropertyChanged("EFromTemplateRelationList");
            }
            get { return _efromTemplateRelationList; }
        }
        
        /// <summary>
        /// 问题列表
        /// </summary>
        public ObservableCollection<EFormTemplateModel> EFormTemplateList
        {
            // Holds the question models that the view edits and SaveCmd reads. It is replaced as a
            // whole rather than cleared in place.
            set
            {
                _eformTemplateList = value;
                RaisePropertyChanged("EFormTemplateList");
            }
            get { return _eformTemplateList; }
        }
        
        /// <summary>
        /// 咨询项组合列表
        /// </summary>
        public ObservableCollection<PEItemCodeDTO> ItemComboList 
        {
            // Rebuilt by SaveCmd and replaced by ChekAllCmd. Both replacements go through this
            // setter so the view is notified.
            set
            {
                _itemComboList = value;
                RaisePropertyChanged("ItemComboList");
            }
            get { return _itemComboList; }
        }
        
        /// <summary>
        /// 组合项目列表
        /// </summary>
        public virtual ObservableCollection<PEItemCodeDTO> CombinationList 
        {
            // Filled once by Init and then only read, as the lookup that SaveCmd searches by
            // ItemNumber.
            set
            {
                _combinationList = value;
                RaisePropertyChanged("CombinationList");
            }
            get { return _combinationList; }
        }
        
        /// <summary>
        /// 问卷名称
        /// </summary>
        public string TitleTxt 
        {
            // The view is notified of a new title through the "TitleTxt" change notice.
            set
            {
                _title = value;
                RaisePropertyChanged("TitleTxt");
            }
            get { return _title; }
        }
    }
}
