/*
 * Backs a WPF screen for editing e-form questions, their answer items, and the combination codes
 * linked to each answer. Init fills the bindable lists from the client services. The commands then
 * change the selected question (EFormQuestionDto) or the selected answer (AnswerDto), call a
 * service, show a notification on the UI thread, and reload the affected list. Combination links
 * travel through the IsChecked flags on CombinationList: DetailedAnswerCmd sets them from stored
 * combos, and SaveAnswerItemCmd turns the checked entries back into combo records. Answer reloads
 * use EFormQuestionDto.Id, so a question should be selected before answers are worked on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.EFrom
{
    /// <summary>
    /// Relies on ViewModelBase from DevExpress.Mvvm for RaisePropertyChanged, which every property
    /// setter below calls.
    /// </summary>
    public class EFormQuestionViewModel : ViewModelBase
    {
        /// <summary>
        /// These services are assigned once in the constructor and are read by Init and the
        /// commands.
        /// </summary>
        private readonly MedicalPlanClientServices _medicalPlanClientServices;
        private readonly EFromQuestionClientServices _efromQuestionClientServices;
        private readonly EFromAnswerItemClientServices _efromAnswerItemClientServices;
        private readonly EFromAnswerItemComboClientServices _efromAnswerItemComboClientServices;
        private readonly PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// Each command is created on the first read of its property and then cached, so every
        /// binding read returns the same instance.
        /// </summary>
        private DelegateCommand _saveQuestionCmd;
        private DelegateCommand<EFormQuestionDTO> _detailedQuestionCmd;
        private DelegateCommand _delQuestionCmd;
        private DelegateCommand _addQuestionCmd;
        private DelegateCommand _addAnswerItemCmd;
        private DelegateCommand _saveAnswerItemCmd;
        private DelegateCommand _delAnswerItemCmd;
        private DelegateCommand<EFromAnswerItemDTO> _detailedAnswerCmd;

        /// <summary>
        /// The backing fields start as empty collections or DTOs, so bindings read non-null values
        /// before the asynchronous Init has finished.
        /// </summary>
        private ObservableCollection<MedicalPlanTypeDTO> _medicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>();
        
        private ObservableCollection<EFormQuestionDTO> _eformQuestionDTOs = new ObservableCollection<EFormQuestionDTO>();

        private EFormQuestionDTO _eformQuestionDto = new EFormQuestionDTO();
        
        private ObservableCollection<EFromAnswerItemDTO> _answerDtoList = new ObservableCollection<EFromAnswerItemDTO>();
        private EFromAnswerItemDTO _answerDto = new EFromAnswerItemDTO();

        private ObservableCollection<PEItemCodeDTO> _combinationCodeList = new ObservableCollection<PEItemCodeDTO>();

        /// <summary>
        /// SexModel is reused here as a Name and integer Value pair for the question-type and
        /// result-type choices that Init builds.
        /// </summary>
        private List<SexModel> _questionTypeList = new List<SexModel>();

        private List<SexModel> _resultTypeList = new List<SexModel>();
        
        /// <summary>
        /// Holds every code dictionary entry fetched in Init; the two type lists are filtered from
        /// it by parent code.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        public EFormQuestionViewModel(MedicalPlanClientServices medicalPlanClientServices,
            EFromQuestionClientServices efromQuestionClientServices,
            EFromAnswerItemClientServices efromAnswerItemClientServices, EFromAnswerItemComboClientServices efromAnswerItemComboClientServices, PECodeDictClientServices codeDictClientServices)
        {
            _medicalPlanClientServices = medicalPlanClientServices;
            _efromQuestionClientServices = efromQuestionClientServices;
            _efromAnswerItemClientServices = efromAnswerItemClientServices;
            _efromAnswerItemComboClientServices = efromAnswerItemComboClientServices;
            _codeDictClientServices = codeDictClientServices;

            // Init is not awaited, so the constructor returns before any data arrives; the
            // properties fill in later and raise change notifications as they do.
            Init();
        }

        public async void Init()
        {
            List<EFormQuestionDTO> _questionList =
                await _efromQuestionClientServices.GetQuestionList();
            // The whole collection is replaced rather than edited in place, so the setter's
            // PropertyChanged makes the view rebind to the new list.
            EFormQuestionDTOs = new ObservableCollection<EFormQuestionDTO>(_questionList);


            // Keeps only plans whose Sign equals "0" and orders them by DisplayOrder. These two
            // medical plan calls are synchronous, unlike the question and dictionary calls.
            MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                .GetMedicalPlanList().Where(q => q.Sign == "0").OrderBy(q => q.DisplayOrder).ToList());
            CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                .GetAllCombinationListDto());

            // This must finish before the two filters below, because both of them read
            // CodeDictList.
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            var resultTypeList = new List<SexModel>();
            // Each entry under the "JGLX" parent becomes a SexModel whose Value is DictCode
            // converted by the ToInt extension. For example, DictCode "2" gives Value 2.
            PECodeDictData.GetPECodeDictDtoByPidPinyin("JGLX", CodeDictList).ForEach(f =>
            {
                resultTypeList.Add(new SexModel
                {
                    Name = f.DictName,
                    Value = f.DictCode.ToInt()
                });
            });
            ResultTypeList = resultTypeList;

            var questionTypeList = new List<SexModel>();
            // The same conversion runs on the entries under the "TX" parent to build the
            // question-type choices.
            PECodeDictData.GetPECodeDictDtoByPidPinyin("TX", CodeDictList).ForEach(f =>
            {
                questionTypeList.Add(new SexModel
                {
                    Name = f.DictName,
                    Value = f.DictCode.ToInt()
                });
            });
            QuestionTypeList = questionTypeList;

        }

        public DelegateCommand SaveQuestionCmd {
            get {
                return _saveQuestionCmd ?? (_saveQuestionCmd = new DelegateCommand(async () =>
                {
                    // A null selection ends the command before any audit field is touched or any
                    // service is called.
                    if (EFormQuestionDto == null)
                    {
                        return;
                    }

                    // A null or empty Id marks a new question, so both the create and modify audit
                    // fields are stamped. An existing question gets only the modify fields, which
                    // keeps its original creation stamp.
                    if (string.IsNullOrEmpty(EFormQuestionDto.Id))
                    {
                        EFormQuestionDto.CreateBy = LoginUserInstanceModel.UserId;
                        EFormQuestionDto.CreateDate = DateTime.Now;
                        EFormQuestionDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        EFormQuestionDto.ModifiedDate = DateTime.Now;
                    }
                    else
                    {
                        EFormQuestionDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        EFormQuestionDto.ModifiedDate = DateTime.Now;
                    }

                    var save = await _efromQuestionClientServices.SaveQuestion(EFormQuestionDto);

                    if (save.Success)
                    {
                        // Dispatcher.Invoke runs the notification on the UI thread, since the code
                        // after an await may resume elsewhere.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "保存失败：" + save.Message);
                        });
                    }

                    // The list is reloaded whether the save succeeded or failed.
                    List<EFormQuestionDTO> _questionList =
                        await _efromQuestionClientServices.GetQuestionList();
                    EFormQuestionDTOs = new ObservableCollection<EFormQuestionDTO>(_questionList);
                }));
            }
        }

        public DelegateCommand<EFormQuestionDTO> DetailedQuestionCmd {
            get {
                // Selects the question passed in from the view and loads its answers. It also
                // prepares a blank answer bound to that question and reloads the plan and
                // combination lists from the service.
                return _detailedQuestionCmd ?? (_detailedQuestionCmd = new DelegateCommand<EFormQuestionDTO>(async (eformQuestionDto) =>
                {
                    if (eformQuestionDto == null)
                    {
                        return;
                    }
                    EFormQuestionDto = eformQuestionDto;

                    List<EFromAnswerItemDTO> _answerList =
                        await _efromAnswerItemClientServices.GetAnswerItemList(EFormQuestionDto.Id);
                    AnswerDtoList = new ObservableCollection<EFromAnswerItemDTO>(_answerList);

                    // QuestionId is prefilled so that a later SaveAnswerItemCmd attaches the new
                    // answer to the selected question.
                    AnswerDto = new EFromAnswerItemDTO {QuestionId = EFormQuestionDto.Id};
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                        .GetMedicalPlanList().Where(q => q.Sign == "0").OrderBy(q => q.DisplayOrder).ToList());
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                        .GetAllCombinationListDto());
                }));
            }
        }

        public DelegateCommand DelQuestionCmd {
            get {
                return _delQuestionCmd ?? (_delQuestionCmd = new DelegateCommand(async () =>
                {
                    if (EFormQuestionDto == null)
                    {
                        return;
                    }

                    // The currently selected question is sent for deletion, and the question list
                    // is reloaded afterwards whatever the outcome.
                    var del = await _efromQuestionClientServices.DelQuestion(EFormQuestionDto);

                    if (del.Success)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "保存失败：" + del.Message);
                        });
                    }

                    List<EFormQuestionDTO> _questionList =
                        await _efromQuestionClientServices.GetQuestionList();
                    EFormQuestionDTOs = new ObservableCollection<EFormQuestionDTO>(_questionList);
                }));
            }
        }

        public DelegateCommand AddQuestionCmd {
            get {
                return _addQuestionCmd ?? (_addQuestionCmd = new DelegateCommand(async () =>
                {
                    // Starts a new question in a fresh DTO, then loads answers, plans and
                    // combinations for it.
                    EFormQuestionDto = new EFormQuestionDTO();

                    List<EFromAnswerItemDTO> _answerList =
                        await _efromAnswerItemClientServices.GetAnswerItemList(EFormQuestionDto.Id);
                    AnswerDtoList = new ObservableCollection<EFromAnswerItemDTO>(_answerList);
                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                        .GetMedicalPlanList().Where(q => q.Sign == "0").OrderBy(q => q.DisplayOrder).ToList());
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                        .GetAllCombinationListDto());
                    // Unlike in DetailedQuestionCmd and AddAnswerItemCmd, this blank answer gets
                    // no QuestionId.
                    AnswerDto = new EFromAnswerItemDTO();
                }));
            }
        }

        public DelegateCommand AddAnswerItemCmd {
            get {
                return _addAnswerItemCmd ?? (_addAnswerItemCmd = new DelegateCommand(async () =>
                {
                    if (EFormQuestionDto == null)
                    {
                        return;
                    }

                    // Replaces any selected answer with a blank one tied to the current question;
                    // no service is called.
                    AnswerDto = new EFromAnswerItemDTO {QuestionId = EFormQuestionDto.Id};
                }));
            }
        }

        public DelegateCommand SaveAnswerItemCmd {
            get {
                return _saveAnswerItemCmd ?? (_saveAnswerItemCmd = new DelegateCommand(async () =>
                {
                    if (AnswerDto == null)
                    {
                        return;
                    }

                    // The checked combinations are captured before saving; each one becomes one
                    // combo record linked to the saved answer.
                    List<PEItemCodeDTO> selectCombinationList =
                        CombinationList.Where(q => q.IsChecked == true).ToList();
                    List<EFromAnswerItemComboDTO> efromAnswerItemComboList = new List<EFromAnswerItemComboDTO>();

                    // Uses the same audit rule as SaveQuestionCmd: a new answer gets create and
                    // modify stamps, and an existing one only modify stamps.
                    if (string.IsNullOrEmpty(AnswerDto.Id))
                    {
                        AnswerDto.CreateBy = LoginUserInstanceModel.UserId;
                        AnswerDto.CreateDate = DateTime.Now;
                        AnswerDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        AnswerDto.ModifiedDate = DateTime.Now;
                    }
                    else
                    {
                        AnswerDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        AnswerDto.ModifiedDate = DateTime.Now;
                    }

                    // For an existing answer, its stored combos are deleted first, so the list
                    // saved below replaces the whole set. For example, an answer linked to A and B
                    // that now has B and C checked ends up with B and C only.
                    if (AnswerDto.Id != null)
                    {
                        await _efromAnswerItemComboClientServices.DelEFromAnswerItemComboList(AnswerDto.Id);
                    }

                    var save = await _efromAnswerItemClientServices.SaveAnswerItem(AnswerDto);

                    if (save.Success)
                    {
                        // The combos are linked by the id returned in the save result, not by
                        // AnswerDto.Id. The "as" cast yields null if Data is not a string.
                        string efromAnswerItemId = save.Data as string;
                        foreach (var selectCombination in selectCombinationList)
                        {
                            // Each record takes its ComboCode from the checked entry's ItemNumber,
                            // and every record carries the current user in its audit fields.
                            EFromAnswerItemComboDTO efromAnswerItemCombo = new EFromAnswerItemComboDTO
                            {
                                AnswerItemId = efromAnswerItemId,
                                CreateBy = LoginUserInstanceModel.UserId,
                                CreateDate = DateTime.Now,
                                ModifiedBy = LoginUserInstanceModel.UserId,
                                ModifiedDate = DateTime.Now,
                                ComboCode = selectCombination.ItemNumber
                            };
                            efromAnswerItemComboList.Add(efromAnswerItemCombo);
                        }

                        // This call runs even when no combination is checked, and its result is
                        // not inspected.
                        await _efromAnswerItemComboClientServices.SaveEFromAnswerItemComboList(
                            efromAnswerItemComboList);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "保存失败：" + save.Message);
                        });
                    }

                    // Reloads the answers of the selected question whether the save succeeded or
                    // failed.
                    List<EFromAnswerItemDTO> _answerList =
                        await _efromAnswerItemClientServices.GetAnswerItemList(EFormQuestionDto.Id);
                    AnswerDtoList = new ObservableCollection<EFromAnswerItemDTO>(_answerList);
                }));
            }
        }

        public DelegateCommand DelAnswerItemCmd {
            get {
                return _delAnswerItemCmd ?? (_delAnswerItemCmd = new DelegateCommand(async () =>
                {
                    if (AnswerDto == null)
                    {
                        return;
                    }

                    // Deletes the currently selected answer. Combo records are not removed here.
                    var del = await _efromAnswerItemClientServices.DelAnswerItem(AnswerDto);

                    if (del.Success)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.WarningNotificationWindow("提示", "保存失败：" + del.Message);
                        });
                    }

                    // Reloads the answers through EFormQuestionDto.Id, the same way as after a
                    // save.
                    List<EFromAnswerItemDTO> _answerList =
                        await _efromAnswerItemClientServices.GetAnswerItemList(EFormQuestionDto.Id);
                    AnswerDtoList = new ObservableCollection<EFromAnswerItemDTO>(_answerList);
                }));
            }
        }

        public DelegateCommand<EFromAnswerItemDTO> DetailedAnswerCmd {
            get {
                // Loads an answer for editing. The plan and combination lists are reloaded first,
                // then the answer is selected and its stored combos are marked on the new
                // combination list.
                return _detailedAnswerCmd ?? (_detailedAnswerCmd = new DelegateCommand<EFromAnswerItemDTO>(async (efromAnswerItemDto) =>
                {
                    if (efromAnswerItemDto == null)
                    {
                        return;
                    }

                    MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices
                        .GetMedicalPlanList().Where(q => q.Sign == "0").OrderBy(q => q.DisplayOrder).ToList());
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                        .GetAllCombinationListDto());
                    AnswerDto = efromAnswerItemDto;

                    // Each stored combo checks the entry whose ItemNumber equals its ComboCode. A
                    // code that has no matching entry is skipped.
                    foreach (var efromAnswerItemCombo in await _efromAnswerItemComboClientServices
                        .GetEFromAnswerItemComboList(AnswerDto.Id))
                    {
                        var aa = CombinationList.FirstOrDefault(q => q.ItemNumber == efromAnswerItemCombo.ComboCode);
                        if (aa != null)
                        {
                            aa.IsChecked = true;
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Each setter below assigns its field and raises PropertyChanged without an equality
        /// check, so assigning the same value still notifies the view.
        /// </summary>
        public virtual ObservableCollection<MedicalPlanTypeDTO> MedicalPlanDtos {
            get => _medicalPlanDtos;
            set {
                _medicalPlanDtos = value;
                RaisePropertyChanged("MedicalPlanDtos");
            }
        }

        /// <summary>
        /// Holds the question list shown to the user; Init, SaveQuestionCmd and DelQuestionCmd
        /// replace it after each server call.
        /// </summary>
        public virtual ObservableCollection<EFormQuestionDTO> EFormQuestionDTOs {
            get => _eformQuestionDTOs;
            set {
                _eformQuestionDTOs = value;
                RaisePropertyChanged("EFormQuestionDTOs");
            }
        }

        /// <summary>
        /// Holds the question being edited. It is the target of SaveQuestionCmd and DelQuestionCmd,
        /// and its Id drives every answer reload.
        /// </summary>
        public virtual EFormQuestionDTO EFormQuestionDto {
            get => _eformQuestionDto;
            set {
                _eformQuestionDto = value;
                RaisePropertyChanged("EFormQuestionDto");
            }
        }

        /// <summary>
        /// Holds the answers of the selected question, as loaded by the question and answer
        /// commands.
        /// </summary>
        public ObservableCollection<EFromAnswerItemDTO> AnswerDtoList {
            get => _answerDtoList;
            set {
                _answerDtoList = value;
                RaisePropertyChanged("AnswerDtoList");
            }
        }

        /// <summary>
        /// Holds the answer being edited. It is the target of SaveAnswerItemCmd and
        /// DelAnswerItemCmd.
        /// </summary>
        public EFromAnswerItemDTO AnswerDto {
            get => _answerDto;
            set {
                _answerDto = value;
                RaisePropertyChanged("AnswerDto");
            }
        }

        /// <summary>
        /// Backed by _combinationCodeList. Its IsChecked flags carry which combination codes belong
        /// to the current answer.
        /// </summary>
        public ObservableCollection<PEItemCodeDTO> CombinationList {
            get => _combinationCodeList;
            set {
                _combinationCodeList = value;
                RaisePropertyChanged("CombinationList");
            }
        }

        /// <summary>
        /// Built in Init from the "TX" dictionary entries; it feeds the question-type choices.
        /// </summary>
        public List<SexModel> QuestionTypeList {
            get => _questionTypeList;
            set {
                _questionTypeList = value;
                RaisePropertyChanged("QuestionTypeList");
            }
        }

        /// <summary>
        /// Built in Init from the "JGLX" dictionary entries; it feeds the result-type choices.
        /// </summary>
        public List<SexModel> ResultTypeList {
            get => _resultTypeList;
            set {
                _resultTypeList = value;
                RaisePropertyChanged("ResultTypeList");
            }
        }
        
        /// <summary>
        /// 存放字典的列表
        /// </summary>
        public List<PECodeDictDTO> CodeDictList
        {
            // Filled once in Init and read only there, to build the two type lists.
            get => _codeDictList;
            set
            {
                _codeDictList = value;
                RaisePropertyChanged("CodeDictList");
            }
        }
    }
}
