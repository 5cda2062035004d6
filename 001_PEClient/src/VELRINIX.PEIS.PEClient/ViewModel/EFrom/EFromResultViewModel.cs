/*
 * A view model for browsing filled-in e-form records and showing one record's answers laid over
 * its template's questions. Construction starts a load of the template list and all records, then
 * keeps only the records registered today. SelectEFromRecordList fetches every record again and
 * filters by TemplateName and the StartTime to EndTime range. DetailedTemplateCmd builds
 * EFormTemplateList for one record: one model per template question, each with its sorted answer
 * items, and then marks the chosen items or copies typed values from the stored answers. Every
 * list update replaces the whole collection, so the setter's change notification makes bound views
 * rebind.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using System.Linq;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.PEClient.Model.EForm;

namespace VELRINIX.PEIS.PEClient.ViewModel.EFrom
{
    public class EFromResultViewModel : ViewModelBase
    {
        private readonly EFromAnswerRecordClientServices _efromAnswerRecordClientServices;
        private readonly EFormTemplateClientServices _eformTemplateClientServices;
        private readonly EFromQuestionClientServices _efromQuestionClientServices;
        private readonly EFromAnswerItemClientServices _efromAnswerItemClientServices;
        private readonly EFormTemplateRelationClientServices _eformTemplateRelationClientServices;
        private DelegateCommand _selectEFromRecordList;
        private DelegateCommand<EFromRecordDTO> _detailedTemplateCmd;
         private string _templateName;
        private DateTime _startTime;
        private DateTime _endTime;
        private string _total;
        /// <summary>
        /// The collections start out empty so that bindings have a non-null list while Init's
        /// awaits are still pending.
        /// </summary>
        private ObservableCollection<EFromRecordDTO> _efromRecordList=new ObservableCollection<EFromRecordDTO>();
        private ObservableCollection<EFormTemplateModel> _eformTemplateList = new ObservableCollection<EFormTemplateModel>();
        private ObservableCollection<EFormTemplateDTO> _templateList=new ObservableCollection<EFormTemplateDTO>();
        

        public EFromResultViewModel(EFromAnswerRecordClientServices efromAnswerRecordClientServices, EFormTemplateRelationClientServices eformTemplateRelationClientServices, EFormTemplateClientServices eformTemplateClientServices, EFromQuestionClientServices efromQuestionClientServices, EFromAnswerItemClientServices efromAnswerItemClientServices)
        {
            _efromAnswerRecordClientServices = efromAnswerRecordClientServices;
            _eformTemplateRelationClientServices = eformTemplateRelationClientServices;
            _eformTemplateClientServices = eformTemplateClientServices;
            _efromQuestionClientServices = efromQuestionClientServices;
            _efromAnswerItemClientServices = efromAnswerItemClientServices;
            Init();
        }

        /// <summary>
        /// The constructor calls this without awaiting it, so the constructor returns before any
        /// data arrives; the property setters notify the view as each load completes.
        /// </summary>
        private async void Init()
        {
            var templateList = await _eformTemplateClientServices.GetTemplateList();
            TemplateList = new ObservableCollection<EFormTemplateDTO>(templateList);
            // Formatting the current time with a fixed clock part and parsing it back with
            // ToDateTime cuts it to midnight, and the next line sets the end to 23:59:59, so the
            // range covers the whole of today.
            StartTime = System.DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            EndTime = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
            var eFromRecordRecordDtos = await _efromAnswerRecordClientServices.GetEFromRecordList();
            EFromRecordList = new ObservableCollection<EFromRecordDTO>(eFromRecordRecordDtos);
            // Both bounds are inclusive: a record at 23:59:59 today is kept, and one at midnight
            // tomorrow is dropped.
            EFromRecordList = new ObservableCollection<EFromRecordDTO>((EFromRecordList.Where(q => q.RegisterDate >= StartTime && q.RegisterDate <= EndTime)).ToList());
            // Set after filtering, so the label counts only the records left after the date
            // filter.
            Total = "总数：" + EFromRecordList.Count;
        }

        public DelegateCommand SelectEFromRecordList
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                return _selectEFromRecordList ?? (_selectEFromRecordList = new DelegateCommand(async () =>
                {
                    var eFormTemplateDtos = await _efromAnswerRecordClientServices.GetEFromRecordList();
                    EFromRecordList = new ObservableCollection<EFromRecordDTO>(eFormTemplateDtos);
                    // A null or empty TemplateName disables the name filter; otherwise only
                    // records whose name matches exactly are kept.
                    EFromRecordList = new ObservableCollection<EFromRecordDTO>((EFromRecordList.Where(q => string.IsNullOrEmpty(TemplateName) || q.TemplateName == TemplateName)).ToList());
                    // The chosen dates are widened to whole days and written back before
                    // filtering. An EndTime picked as a bare date (midnight) becomes 23:59:59, so
                    // records later on that day are still kept.
                    StartTime = StartTime.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
                    EndTime = EndTime.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
                    EFromRecordList = new ObservableCollection<EFromRecordDTO>((EFromRecordList.Where(q => q.RegisterDate >= StartTime && q.RegisterDate <= EndTime)).ToList());
                    Total = "总数：" + EFromRecordList.Count;
                }));
            }
        }
        
        public DelegateCommand<EFromRecordDTO> DetailedTemplateCmd
        {
            get
            {
                return _detailedTemplateCmd ?? (_detailedTemplateCmd = new DelegateCommand<EFromRecordDTO>(async efromRecordDto =>
                {
                    // The row's FormNo fetches the individual answer rows of that form, which are
                    // matched to questions below.
                    var efromAnswerRecord = await _efromAnswerRecordClientServices.GetEFromAnswerRecordList(efromRecordDto.FormNo);
                    var eformTemplateRelation = await _eformTemplateClientServices.GetTemplateList();
                    // The template is taken from the TemplateId of the first answer row, looked up
                    // in the full template list.
                    var eformTemplateDto = eformTemplateRelation.FirstOrDefault(q => q.Id == efromAnswerRecord[0].TemplateId);
                    var efromQuestion = await _efromQuestionClientServices.GetQuestionList();
                    var questionList =new ObservableCollection<EFormQuestionDTO>( efromQuestion.OrderBy(q =>q.Sort));
                    // Each relation row links the template to one question id and yields exactly
                    // one model in EFormTemplateList.
                    var efromTemplateRelationDtos = await _eformTemplateRelationClientServices.GetEFromTemplateRelationList(eformTemplateDto.Id);
                    EFormTemplateList = new ObservableCollection<EFormTemplateModel>();
                    foreach (EFormTemplateRelationDTO efromTemplateRelation in efromTemplateRelationDtos)
                    {
                        EFormTemplateModel eformTemplateModel = new EFormTemplateModel();
                        // Defaults are set first, so a relation whose question is not found still
                        // yields a model with a non-null question and an empty item list.
                        eformTemplateModel.EFormQuestionDto = new EFormQuestionDTO();
                        eformTemplateModel.EFromAnswerItemList = new ObservableCollection<EFromAnswerItemDTO>();
                        eformTemplateModel.EFormTemplateDto = eformTemplateDto;
                        var eFormQuestionDto = questionList.FirstOrDefault(q => q.Id == efromTemplateRelation.QuestionId);
                        if (eFormQuestionDto != null)
                        {
                            eformTemplateModel.EFormQuestionDto = eFormQuestionDto;
                            // Answer items are requested once for each matched question, in
                            // sequence.
                            var itemList = await _efromAnswerItemClientServices.GetAnswerItemList(eFormQuestionDto.Id);
                            var efromAnswerItemList = new ObservableCollection<EFromAnswerItemDTO>(itemList.OrderBy(q =>q.Sort));
                            foreach (EFromAnswerItemDTO item in efromAnswerItemList)
                            {
                                eformTemplateModel.EFromAnswerItemList.Add(item);
                            }
                        }
                        EFormTemplateList.Add(eformTemplateModel);
                    }
                    // The models are reordered by their question's Sort. A model with a
                    // placeholder question sorts by that question's default Sort value.
                    EFormTemplateList = new ObservableCollection<EFormTemplateModel>(EFormTemplateList.OrderBy(q =>q.EFormQuestionDto.Sort).ToList());
                    foreach (EFormTemplateModel eformTemplate in EFormTemplateList)
                    {
                        // For type 1, only the first answer row for the question is used, and the
                        // item whose Id equals its AnswerId gets Value "True".
                        if (eformTemplate.EFormQuestionDto.QuestionTypes == 1)
                        {
                            var efromRecord = efromAnswerRecord.FirstOrDefault(q => q.QuestionId == eformTemplate.EFormQuestionDto.Id);
                            if (efromRecord != null)
                            {
                                var item = eformTemplate.EFromAnswerItemList.FirstOrDefault(q => q.Id == efromRecord.AnswerId);
                                item.Value = "True";;
                            }
                        }
                        else
                        {
                            if (eformTemplate.EFormQuestionDto.QuestionTypes == 2)
                            {
                                // For type 2, every answer row for the question marks its own item
                                // with "True", so several items can be marked.
                                var efromRecordList = efromAnswerRecord.Where(q=>q.QuestionId==eformTemplate.EFormQuestionDto.Id);
                                foreach (var efromRecord in efromRecordList)
                                {
                                    var item = eformTemplate.EFromAnswerItemList.FirstOrDefault(q => q.Id == efromRecord.AnswerId);
                                    item.Value = "True";;
                                }
                            }
                            else
                            {
                                // For type 0, no item is marked; the ResultValue of the first
                                // matching answer row is copied into the question's Value. Other
                                // type numbers are left untouched.
                                if (eformTemplate.EFormQuestionDto.QuestionTypes == 0)
                                {
                                    var item = efromAnswerRecord.FirstOrDefault(q => q.QuestionId == eformTemplate.EFormQuestionDto.Id);
                                    if (item != null)
                                    {
                                        eformTemplate.EFormQuestionDto.Value = item.ResultValue;
                                    }
                                }
                            }
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 记录列表
        /// </summary>
        public ObservableCollection<EFromRecordDTO> EFromRecordList
        {
            get { return _efromRecordList; }
            // Replacing the collection raises the change for the property name; adding to or
            // removing from the existing collection notifies through ObservableCollection instead.
            set
            {
                _efromRecordList = value;
                RaisePropertyChanged("EFromRecordList");
            }
        }

        /// <summary>
        /// 模板列表
        /// </summary>
        public ObservableCollection<EFormTemplateModel> EFormTemplateList
        {
            get { return _eformTemplateList; }
            // DetailedTemplateCmd sets this twice, first to an empty list that it fills and then
            // to the sorted copy, so the view sees both changes.
            set
            {
                _eformTemplateList = value;
                RaisePropertyChanged("EFormTemplateList");
            }
        }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string TemplateName
        {
            get { return _templateName; }
            // Only read when SelectEFromRecordList runs, so changing it does not refilter the list
            // by itself.
            set
            {
                _templateName = value;
                RaisePropertyChanged("TemplateName");
            }
        }
        /// <summary>
        /// 开始时间/登记日期
        /// </summary>
        public DateTime StartTime
        {
            get => _startTime;
            // Read by both commands' date filters; SelectEFromRecordList writes it back cut to
            // midnight.
            set
            {
                _startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }
        /// <summary>
        /// 结束时间/登记日期
        /// </summary>
        public DateTime EndTime
        {
            get => _endTime;
            // SelectEFromRecordList writes it back set to 23:59:59 of the chosen day.
            set
            {
                _endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        public ObservableCollection<EFormTemplateDTO> TemplateList
        {
            get { return _templateList; }
            // Filled once in Init from the template service; records are filtered by the
            // TemplateName string, not by a template from this list.
            set
            {
               _templateList=value;
                RaisePropertyChanged("TemplateList");
            }
        }
        /// <summary>
        /// 总数
        /// </summary>
        public string Total
        {
            get { return _total; }
            // Rebuilt after each filtering step as a fixed label followed by the record count.
            set
            {
              _total=value;
                RaisePropertyChanged("Total");
            }
        }
    }
}
