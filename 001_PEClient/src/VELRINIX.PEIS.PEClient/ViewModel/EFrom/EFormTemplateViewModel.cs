/*
 * Edits eForm templates and the set of questions linked to each one. The constructor starts
 * loading all questions and all templates. The commands (save, view details, delete, add, copy)
 * work on the template held in EFormTemplateDto, call the client services, and then replace one or
 * both bound collections with freshly fetched ones. Which questions belong to the template being
 * edited is tracked only by the IsChecked flag on each question DTO. Saving rewrites a template's
 * links by deleting all of them and inserting one link per checked question.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.DataResult;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.DTO.BookingSystem.EFrom;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel.EFrom
{
    /// <summary>
    /// eForm 模板视图模型类
    /// </summary>
    public class EFormTemplateViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor. All data access in this view model goes through these three
        /// services.
        /// </summary>
        private EFromQuestionClientServices _efromQuestionClientServices;
        private EFormTemplateClientServices _eformTemplateClientServices;
        private EFormTemplateRelationClientServices _eformTemplateRelationClientServices;

        //问题列表
        private ObservableCollection<EFormQuestionDTO> _questionList = new ObservableCollection<EFormQuestionDTO>();

        //模板列表
        private ObservableCollection<EFormTemplateDTO> _templateList = new ObservableCollection<EFormTemplateDTO>();

        //模板对象
        private EFormTemplateDTO _eformTemplateDto = new EFormTemplateDTO();

        #region="构造函数" 
        /// <summary>
        /// 构造函数
        /// </summary>
        public EFormTemplateViewModel(EFromQuestionClientServices efromQuestionClientServices,
            EFormTemplateClientServices eformTemplateClientServices,
            EFormTemplateRelationClientServices eformTemplateRelationClientServices)
        {
            //初始化服务对象
            _efromQuestionClientServices = efromQuestionClientServices;
            _eformTemplateClientServices = eformTemplateClientServices;
            _eformTemplateRelationClientServices = eformTemplateRelationClientServices;

            //初始化
            Init();
        }
        #endregion

        #region "初始化"
        /// <summary>
        /// 初始化
        /// </summary>
        public async Task Init()
        {
            //获取eForm模板问题列表
            var tempQuestionList = await _efromQuestionClientServices.GetQuestionList();
            // Init is started from the constructor without being awaited, so the collections stay
            // empty until each fetch finishes. A new collection is assigned rather than the old
            // one refilled, so the setter raises a change and the view rebinds.
            QuestionList = new ObservableCollection<EFormQuestionDTO>(tempQuestionList);

            //获取eForm模板列表
            var tempTemplateList = await _eformTemplateClientServices.GetTemplateList();
            // The awaits run one after another, so the template request only starts once the
            // question list has arrived.
            TemplateList = new ObservableCollection<EFormTemplateDTO>(tempTemplateList);
        }
        #endregion

        #region "保存模板"
        /// <summary>
        /// Created lazily and cached, so every binding that reads SaveTemplateCmd gets the same
        /// command instance.
        /// </summary>
        DelegateCommand _saveTemplateCmd;
        public DelegateCommand SaveTemplateCmd
        {
            get
            {
                return _saveTemplateCmd ?? (_saveTemplateCmd = new DelegateCommand(async () =>
                {
                    //验证
                    if (EFormTemplateDto == null) return;

                    //匹配问题列表
                    var questionList = QuestionList.Where(q => q.IsChecked);

                    // A null or empty Id marks a template that has not been saved yet, so both the
                    // create and the modified audit fields are stamped. A template that already
                    // has an Id gets only the modified fields updated.
                    if (string.IsNullOrEmpty(EFormTemplateDto.Id))
                    {
                        EFormTemplateDto.CreateBy = LoginUserInstanceModel.UserId;
                        EFormTemplateDto.CreateDate = DateTime.Now;
                        EFormTemplateDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        EFormTemplateDto.ModifiedDate = DateTime.Now;
                    }
                    else
                    {
                        EFormTemplateDto.ModifiedBy = LoginUserInstanceModel.UserId;
                        EFormTemplateDto.ModifiedDate = DateTime.Now;
                    }
                    //保存模板
                    var save = await _eformTemplateClientServices.SaveTemplate(EFormTemplateDto);
                    if (save.Success)
                    {
                        // The id returned by the save is used for the links, not
                        // EFormTemplateDto.Id, because a new template has no Id until the server
                        // assigns one. If Data is not a string, the as cast yields null.
                        var templateId = save.Data as string;

                        //保存前先删除原来的关系
                        await _eformTemplateRelationClientServices.DelEFromTemplateRelationList(templateId);

                        //保存模板和问题列表的关系
                        var templateRelationList = new List<EFormTemplateRelationDTO>();
                        // questionList is a deferred LINQ query, so it is evaluated here, after
                        // the save and delete awaits, using the IsChecked values at that moment.
                        // For example, three checked questions produce three link rows that share
                        // templateId.
                        foreach (var question in questionList)
                        {
                            var efromTemplateRelation = new EFormTemplateRelationDTO()
                            {
                                TemplateId = templateId,
                                QuestionId = question.Id,
                                CreateBy = LoginUserInstanceModel.UserId,
                                CreateDate = DateTime.Now,
                                ModifiedBy = LoginUserInstanceModel.UserId,
                                ModifiedDate = DateTime.Now
                            };
                            templateRelationList.Add(efromTemplateRelation);
                        }
                        // This call also runs when nothing is checked. In that case an empty list
                        // is sent, and because the old links were already deleted, the template
                        // ends up with no questions.
                        await _eformTemplateRelationClientServices.SaveEFromTemplateRelationList(templateRelationList);


                        // The notification window is shown through the dispatcher so it opens on
                        // the UI thread, whichever thread resumed after the await.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", "保存成功");
                        });
                    }
                    else
                    {
                        // On failure the link rows are not touched, but the refresh below still
                        // runs.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.FailNotificationWindow("提示", $"保存失败：{save.Message}");
                        });
                    }

                    //刷新列表
                    var tempTemplateList = await _eformTemplateClientServices.GetTemplateList();
                    // The refresh runs after both success and failure, so the template list always
                    // reflects the server state.
                    TemplateList = new ObservableCollection<EFormTemplateDTO>(tempTemplateList);

                    // A blank DTO has no Id, so the next save takes the create branch instead of
                    // overwriting the template just saved.
                    EFormTemplateDto = new EFormTemplateDTO();

                    //获取eForm模板问题列表
                    var tempQuestionList = await _efromQuestionClientServices.GetQuestionList();
                    // Reloading gives fresh question objects, which clears every check mark left
                    // from the previous edit.
                    QuestionList = new ObservableCollection<EFormQuestionDTO>(tempQuestionList);
                }));
            }
        }
        #endregion

        #region "查看详情模板"

        DelegateCommand<EFormTemplateDTO> _detailedTemplateCmd;
        public DelegateCommand<EFormTemplateDTO> DetailedTemplateCmd
        {
            get
            {
                return _detailedTemplateCmd ??
                       (_detailedTemplateCmd = new DelegateCommand<EFormTemplateDTO>(async (eformTemplateDto) =>
                       {
                           // The selected list item itself becomes the edit target, so edits to
                           // bound fields change the object shown in TemplateList before any save.
                           EFormTemplateDto = eformTemplateDto;

                           //获取所有问题列表
                           var tempQuestionList = await _efromQuestionClientServices.GetQuestionList();
                           // The questions are refetched before any marking, so no check marks
                           // carry over from the template viewed before.
                           QuestionList = new ObservableCollection<EFormQuestionDTO>(tempQuestionList);

                           //获取当前模板的问题列表
                           var templateRelationList = await _eformTemplateRelationClientServices.GetEFromTemplateRelationList(EFormTemplateDto.Id);
                           // Each stored link is matched to a question by QuestionId. A link whose
                           // question is not in the fetched list is skipped by the null check
                           // below.
                           foreach (var efromTemplateRelation in templateRelationList)
                           {
                               //选中已关联的模板的问题列表
                               var question = QuestionList.FirstOrDefault(q => q.Id == efromTemplateRelation.QuestionId);
                               if (question != null)
                               {
                                   question.IsChecked = true;
                               }
                           }
                       }));
            }
        }
        #endregion

        #region "删除模板"
        DelegateCommand _delTemplateCmd;
        public DelegateCommand DelTemplateCmd
        {
            get
            {
                // Deletion targets whichever template is currently in EFormTemplateDto.
                return _delTemplateCmd ?? (_delTemplateCmd = new DelegateCommand(async () =>
                {
                    //删除模板
                    var del = await _eformTemplateClientServices.DelTemplate(EFormTemplateDto);
                    // The template's links are removed only after the template itself is deleted
                    // successfully. On failure both stay as they were.
                    if (del.Success)
                    {
                        //删除模板的关系
                        await _eformTemplateRelationClientServices.DelEFromTemplateRelationList(EFormTemplateDto.Id);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.SuccessNotificationWindow("提示", $"删除成功");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            NotificationExtensions.FailNotificationWindow("提示", $"删除失败：{del.Message}");
                        });
                    }

                    //清楚选中的模板对象
                    EFormTemplateDto = new EFormTemplateDTO();

                    //刷新列表
                    var tempTemplateList = await _eformTemplateClientServices.GetTemplateList();
                    TemplateList = new ObservableCollection<EFormTemplateDTO>(tempTemplateList);

                    //获取eForm模板问题列表
                    var tempQuestionList = await _efromQuestionClientServices.GetQuestionList();
                    QuestionList = new ObservableCollection<EFormQuestionDTO>(tempQuestionList);
                }));
            }
        }

        #endregion

        #region "新增模板"
        DelegateCommand _addTemplateCmd;
        /// <summary>
        /// 新增模板
        /// </summary>
        public DelegateCommand AddTemplateCmd
        {
            get
            {
                return _addTemplateCmd ?? (_addTemplateCmd = new DelegateCommand(async () =>
                {
                    // A blank DTO with a null Id starts a new template. The lists are reloaded so
                    // any check marks left from the previous template are cleared.
                    EFormTemplateDto = new EFormTemplateDTO();

                    //刷新列表
                    var tempTemplateList = await _eformTemplateClientServices.GetTemplateList();
                    TemplateList = new ObservableCollection<EFormTemplateDTO>(tempTemplateList);

                    //获取eForm模板问题列表
                    var tempQuestionList = await _efromQuestionClientServices.GetQuestionList();
                    QuestionList = new ObservableCollection<EFormQuestionDTO>(tempQuestionList);
                }));
            }
        }
        #endregion

        #region "复制新增模板"
        DelegateCommand _replicationAddTemplateCmd;
        /// <summary>
        /// 复制新增模板
        /// </summary>
        public DelegateCommand ReplicationAddTemplateCmd
        {
            get
            {
                return _replicationAddTemplateCmd ?? (_replicationAddTemplateCmd = new DelegateCommand(async () =>
                {
                    // MapTo builds a separate copy, so changing its fields does not alter the
                    // template the copy was made from.
                    var eformTemplateDto = EFormTemplateDto.MapTo<EFormTemplateDTO>();

                    // Clearing the Id makes the next save create a new template instead of
                    // updating the source. For example, a source named "Basic" becomes
                    // "Basic(复制)", and the description and title get the same suffix.
                    eformTemplateDto.Id = null;
                    eformTemplateDto.Name = EFormTemplateDto.Name + "(复制)";
                    eformTemplateDto.Description = EFormTemplateDto.Description + "(复制)";
                    eformTemplateDto.Title = EFormTemplateDto.Title + "(复制)";

                    // The question list is not reloaded here, so the check marks of the source
                    // template stay in place, and saving the copy links it to the same questions.
                    EFormTemplateDto = eformTemplateDto;

                    //刷新列表
                    var tempTemplateList = await _eformTemplateClientServices.GetTemplateList();
                    TemplateList = new ObservableCollection<EFormTemplateDTO>(tempTemplateList);
                }));
            }
        }
        #endregion

        #region "属性"
        /// <summary>
        ///问题列表属性
        /// </summary>
        public ObservableCollection<EFormQuestionDTO> QuestionList
        {
            get => _questionList;
            set
            {
                // The change is raised on every assignment, even when the same instance is
                // assigned again, so each reload rebinds the view.
                _questionList = value;
                RaisePropertyChanged(() => QuestionList);
            }
        }

        /// <summary>
        ///模板列表属性
        /// </summary>
        public ObservableCollection<EFormTemplateDTO> TemplateList
        {
            get => _templateList;
            set
            {
                _templateList = value;
                RaisePropertyChanged(() => TemplateList);
            }
        }
        /// <summary>
        ///模板对象属性
        /// </summary>
        public EFormTemplateDTO EFormTemplateDto
        {
            // Read by the save, delete and copy commands, and replaced by every command except
            // delete's failure path, which still resets it to a blank DTO.
            get => _eformTemplateDto;
            set
            {
                _eformTemplateDto = value;
                RaisePropertyChanged(() => EFormTemplateDto);
            }
        }
        #endregion
    }
}
