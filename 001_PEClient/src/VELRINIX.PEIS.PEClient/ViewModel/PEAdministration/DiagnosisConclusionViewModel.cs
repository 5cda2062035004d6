/*
 * Backs a screen that searches patient registrations and records one conclusion per risk factor
 * for the chosen record. The constructor starts a search; DetailedAsync then loads the selected
 * record, its risk factors, the full code dictionary (turned into a tree) and the saved results,
 * and maps those results onto check flags, semicolon-joined name texts and checked tree and list
 * entries. Setting ContraindicationsNameTxt or SuspectedTxt rebuilds the matching list of
 * selectable dictionary entries, so a name must be in its text before its entries can be marked
 * checked. SaveCmd reads the texts and checked entries back into a new result list and hands it to
 * the result service. The dictionary, its two subtrees and the selectable lists are shared state
 * that DetailedAsync must fill before names can match anything.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.Infrastructure.Common.Pub;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.OccupationalDiseases;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using System;
using VELRINIX.Infrastructure.Common;
using GalaSoft.MvvmLight.Messaging;
namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public class DiagnosisConclusionViewModel : BaseViewModel
    {
        #region Service
        private UnitClientServices _unitClientServices;
        private UnitGroupClientServices _unitGroupClientServices;
        private UnitDeptCodeClientServices _unitDeptCodeClientServices;
        private MedicalAppointmentClientServices _medicalAppointmentClientServices;
        private PatientRegisterClientServices _patientRegisterClientServices;
        private BadrsnsClientServices _badrsnsClientServices;
        private PECodeDictClientServices _codeDictClientServices;
        /// <summary>
        /// A second PatientRegisterClientServices reference. DetailedAsync uses it to fetch a
        /// register by PE code, while _patientRegisterClientServices runs the list search.
        /// </summary>
        private PatientRegisterClientServices _medicalRegisterClientServices;
        private MedicalArchiveClientServices _medicalArchiveClientServices;
        private BadrsnsResultClientServices _badrsnsResultClientServices;
        #endregion
        #region Command
        /// <summary>
        /// Cached so SaveCmd hands out one command instance instead of a new one on each get.
        /// </summary>
        private RelayCommand<PECodeDictDTO> _saveCmd;
        #endregion
        #region 模型属性
        /// <summary>
        /// 列表数据集
        /// </summary>
        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>();
        /// <summary>
        /// 查询条件
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();
        /// <summary>
        /// 危害因素
        /// </summary>
        private ObservableCollection<BadrsnsDTO> _riskFactorsList = new ObservableCollection<BadrsnsDTO>();
        /// <summary>
        /// 其它疾病
        /// </summary>
        private string _otherDiseasesTxt;
        /// <summary>
        /// 未见异常
        /// </summary>
        private string _noAbnormalityWasFoundTxt;
        /// <summary>
        /// 其他疾病 输入框
        /// </summary>
        private string _otherDiseasesText = "";
        /// <summary>
        /// 复查
        /// </summary>
        private string _reviewTxt;
        /// <summary>
        /// 无异常选择项
        /// </summary>
        private bool _isNoabnormal;
        /// <summary>
        /// 复查选择项
        /// </summary>
        private bool _reviewcheck;
        /// <summary>
        /// 其他疾病选择项
        /// </summary>
        private bool _otherDiseasescheck;
        /// <summary>
        /// 职业禁忌症选择项
        /// </summary>
        private bool _contraindicationscheck;
        /// <summary>
        /// 疑似职业病选择项
        /// </summary>
        private bool _suspectedcheck;
        /// <summary>
        /// 职业禁忌症
        /// </summary>
        private string _contraindicationsNameTxt;
        /// <summary>
        /// 疑似职业病
        /// </summary>
        private string _suspectedTxt;
        /// <summary>
        /// 职业禁忌症树状
        /// </summary>
        private CodeDictTreeModel _contraindicationsList = new CodeDictTreeModel();
        /// <summary>
        /// 疑似职业病
        /// </summary>
        private CodeDictTreeModel _suspectedList = new CodeDictTreeModel();
        /// <summary>
        /// Flat list of every dictionary entry, replaced on each DetailedAsync call. treeSelects
        /// builds the tree from it, and Contraindications and Suspected resolve tree node ids back
        /// to these entries, so both views share the same entry objects.
        /// </summary>
        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();
        /// <summary>
        /// 职业禁忌症能选的
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _pECodeDictDTOs = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 疑似职业病能选的
        /// </summary>
        private ObservableCollection<PECodeDictDTO> _pECodeDictDTOs1 = new ObservableCollection<PECodeDictDTO>();
        /// <summary>
        /// 危害因素结果
        /// </summary>
        private List<BadrsnsResultDTO> _badrsnsResultDtos = new List<BadrsnsResultDTO>();
        /// <summary>
        /// 选中的
        /// </summary>
        private RegisterInfoDTO _registerInfoRecordDto = new RegisterInfoDTO();
        #endregion
        /// <summary>
        /// 构造函数 服务注入
        /// </summary>
        /// <param name="unitClientServices"></param>
        /// <param name="unitDeptCodeClientServices"></param>
        /// <param name="unitGroupClientServices"></param>
        /// <param name="medicalAppointmentClientServices"></param>
        /// <param name="patientRegisterClientServices"></param>
        public DiagnosisConclusionViewModel(
            UnitClientServices unitClientServices,
            UnitDeptCodeClientServices unitDeptCodeClientServices,
            UnitGroupClientServices unitGroupClientServices,
            MedicalAppointmentClientServices medicalAppointmentClientServices,
            PatientRegisterClientServices patientRegisterClientServices,
            BadrsnsClientServices occupationalDiseaseBadrsnsClientServices,
            BadrsnsResultClientServices badrsnsResultClientServices,
            PECodeDictClientServices codeDictClientServices,
            PatientRegisterClientServices medicalRegisterClientServices,
            MedicalArchiveClientServices medicalArchiveClientServices
        )
        {
            // Each service is only stored here. All server calls happen later, in the search,
            // DetailedAsync and SaveCmd.
            _unitClientServices = unitClientServices;
            _unitDeptCodeClientServices = unitDeptCodeClientServices;
            _unitGroupClientServices = unitGroupClientServices;
            _medicalAppointmentClientServices = medicalAppointmentClientServices;
            _patientRegisterClientServices = patientRegisterClientServices;
            _badrsnsClientServices = occupationalDiseaseBadrsnsClientServices;
            _badrsnsResultClientServices = badrsnsResultClientServices;
            _codeDictClientServices = codeDictClientServices;
            _medicalRegisterClientServices = medicalRegisterClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;

            // Starts the initial search with the default criteria. The list and the date window in
            // RegisterInfoSearchDto are set only once the service call has completed.
            InitOccupationalDiseaseSearch();
        }
        #region 函数方法
        /// <summary>
        /// 初始化查询
        /// </summary>
        public async Task InitOccupationalDiseaseSearch()
        {
            // The search runs with whatever criteria are current. On the first call these are the
            // field's empty RegisterInfoDTO, because the date window below is set only after this
            // query.
            var loadStaffListAsync = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(loadStaffListAsync);
            // Replaces the criteria with a RegisterInfoDTO produced by MapTo, giving it fresh
            // nested archive and register DTOs so bindings to their members have objects to bind
            // to.
            var dto = RegisterInfoSearchDto.MapTo<RegisterInfoDTO>();
            dto.MedicalArchiveDto=new MedicalArchiveDTO();
            dto.MedicalRegisterDto = new MedicalRegisterDTO();
            // Formats the time as midnight and converts it back with ToDateTime. Run at any time
            // on day D, the start becomes D 00:00:00 and the end D+1 00:00:00, so the window
            // covers exactly one calendar day.
            dto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            dto.EndDateTime= DateTime.Now.AddDays(1).ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            RegisterInfoSearchDto = dto;
        }
        /// <summary>
        /// 详细
        /// </summary>
        public RelayCommand<RegisterInfoSearchDTO> DetailedCmd
            => new RelayCommand<RegisterInfoSearchDTO>(DetailedAsync);
        /// <summary>
        /// 详细
        /// </summary>
        /// <param name="registerInfoDto"></param>
        private async void DetailedAsync(RegisterInfoSearchDTO registerInfoDto)
        {
            // A null argument clears the detail view instead, through the else branch at the
            // bottom.
            if (registerInfoDto != null)
            {
                // Every flag and text is reset before loading, so results from the previously
                // selected record cannot leak in. The loop below only ever sets flags to true and
                // appends to texts.
                IsNoabnormal = false;//选择无项
                Reviewcheck = false;//复查
                Suspectedcheck = false;
                OtherDiseasescheck = false;
                Contraindicationscheck = false;
                NoAbnormalityWasFoundTxt = "";
                // Setting ContraindicationsNameTxt and SuspectedTxt to "" also runs their setters,
                // which empties PECodeDictDTOs and PECodeDictDTOs1. The "" guard in those methods
                // keeps this from touching the dictionary tree before it is reloaded.
                ContraindicationsNameTxt = "";
                OtherDiseasesTxt = "";
                OtherDiseasesText = "";
                ReviewTxt = "";
                SuspectedTxt = "";
                // The nested properties of the existing RegisterInfoRecordDto are assigned without
                // replacing the object, so no PropertyChanged is raised for RegisterInfoRecordDto
                // itself on this path.
                RegisterInfoRecordDto.MedicalRegisterDto = await _medicalRegisterClientServices.GetMedicalRegisterByIdPECode(registerInfoDto.PECode);
                // This must follow the register lookup, because the archive is found by the
                // ArchiveCode that the register carries.
                RegisterInfoRecordDto.MedicalArchiveDto =
                    await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(RegisterInfoRecordDto.MedicalRegisterDto.ArchiveCode);

                var badrsnsList = await _badrsnsClientServices.GetBadrsns(registerInfoDto.PECode);
                RiskFactorsList = new ObservableCollection<BadrsnsDTO>(badrsnsList);

                // Reloads the whole dictionary on every detail call, so tree lookups below see the
                // current data.
                CodeDictList = await _codeDictClientServices.GetAllCodeDicts();

                // Roots are the entries with ParentId 0, and treeSelects attaches every descendant
                // beneath them.
                var requires = treeSelects(CodeDictList.Where(q => q.ParentId == 0).ToList());

                // Picks the two root nodes whose Name equals these literals. FirstOrDefault yields
                // null if no root has that name.
                ContraindicationsList = requires.Where(q => q.Name == "职业禁忌证").FirstOrDefault();
                SuspectedList = requires.Where(q => q.Name == "疑似职业病").FirstOrDefault();
                // Saved results for this PE code. Each one is routed by its CodeType string,
                // compared against the enum member's integer value formatted as a string.
                var badrsnsResults = await _badrsnsResultClientServices.GetBadrsnsResult(registerInfoDto.PECode);
                foreach (var badrsnsResul in badrsnsResults)
                {
                    // The CodeType checks are separate ifs, not else-ifs; since the enum values
                    // differ, at most one branch runs per result.
                    if (badrsnsResul.CodeType == BadrsnsResultType.正常.EnumToInt().ToString())
                    {
                        // Names accumulate as "A;B;" with a trailing ';', the same shape that Add
                        // and SaveCmd split on later.
                        NoAbnormalityWasFoundTxt = NoAbnormalityWasFoundTxt + badrsnsResul.RiskFactorsName + ";";
                        IsNoabnormal = true;//选择无异常
                    }
                    if (badrsnsResul.CodeType == BadrsnsResultType.复查.EnumToInt().ToString())
                    {
                        ReviewTxt = ReviewTxt + badrsnsResul.RiskFactorsName + ";";
                        Reviewcheck = true;//选择复查
                    }
                    if (badrsnsResul.CodeType == BadrsnsResultType.疑似.EnumToInt().ToString())
                    {
                        // Splits the current text, drops empty pieces and appends the name only if
                        // it is not already there. A factor with two checked children has two
                        // results; the first appends "X;", and for the second the count is 1, so
                        // the text stays "X;".
                        if (SuspectedTxt.Split(";").ToList().Where(q => q != "").Count(q => q.ToString() == badrsnsResul.RiskFactorsName) == 0)
                        {
                            // This assignment runs the SuspectedTxt setter, which rebuilds
                            // PECodeDictDTOs1 from the new name list. That is why the
                            // PECodeDictDTOs1 lookup below can find entries under this factor.
                            SuspectedTxt = SuspectedTxt + badrsnsResul.RiskFactorsName + ";";
                        }
                        // Finds the factor node by name under the root, then the child whose Id,
                        // as a string, equals the result's Remark; SaveCmd stores the checked
                        // child's Id there. The ?. operators make suspected null when the factor
                        // is missing or is a leaf.
                        var requireList = SuspectedList.Children.Where(q => q.Name == badrsnsResul.RiskFactorsName).FirstOrDefault();
                        var suspected = requireList?.Children?.Where(q => q.Id.ToString() == badrsnsResul.Remark).FirstOrDefault();
                        if (suspected != null)
                        {
                            // Marks both the tree node and the matching selectable entry, which
                            // are separate objects. The entry is matched by display name, so it is
                            // the first entry with that name.
                            suspected.IsChecked = true;
                            var suspectedDict = PECodeDictDTOs1.Where(q => q.DictName == suspected.Name).FirstOrDefault();
                            if (suspectedDict != null)
                            {
                                suspectedDict.IsChecked = true;
                            }
                        }
                        Suspectedcheck = true;
                    }
                    if (badrsnsResul.CodeType == BadrsnsResultType.其他.EnumToInt().ToString())
                    {
                        OtherDiseasesTxt = OtherDiseasesTxt + badrsnsResul.RiskFactorsName + ";";
                        // Only one remark is kept: if several results fall in this category, the
                        // last one's Remark wins.
                        OtherDiseasesText = badrsnsResul.Remark;
                        OtherDiseasescheck = true;//其他疾病
                    }
                    if (badrsnsResul.CodeType == BadrsnsResultType.禁忌.EnumToInt().ToString())
                    {
                        // Same dedupe-then-append as the suspected branch. The setter rebuilds
                        // PECodeDictDTOs before the entry lookup at the end of this branch.
                        if (ContraindicationsNameTxt.Split(";").ToList().Where(q => q != "").Count(q => q.ToString() == badrsnsResul.RiskFactorsName) == 0)
                        {
                            ContraindicationsNameTxt = ContraindicationsNameTxt + badrsnsResul.RiskFactorsName + ";";
                        }
                        // Resolves the saved child by factor name and by the Id stored in Remark,
                        // exactly as in the suspected branch.
                        var requireList = ContraindicationsList.Children.Where(q => q.Name == badrsnsResul.RiskFactorsName).FirstOrDefault();
                        var contraindications=requireList?.Children?.Where(q => q.Id.ToString() == badrsnsResul.Remark).FirstOrDefault();
                        if (contraindications != null)
                        {
                            contraindications.IsChecked = true;
                            var contraindicationsDict = PECodeDictDTOs.Where(q => q.DictName == contraindications.Name).FirstOrDefault();
                            if (contraindicationsDict != null)
                            {
                                contraindicationsDict.IsChecked = true;
                            }
                        }
                        Contraindicationscheck = true;//职业禁忌证
                    }
                }
            }
            else
            {
                // With no selection, replaces the record and its nested DTOs with empty ones, so
                // the detail bindings show blanks instead of the last record.
                RegisterInfoRecordDto = new RegisterInfoDTO();
                RegisterInfoRecordDto.MedicalArchiveDto = new MedicalArchiveDTO();
                RegisterInfoRecordDto.MedicalRegisterDto = new MedicalRegisterDTO();
            }

        }

        /// <summary>
        /// 树形结构
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ObservableCollection<CodeDictTreeModel> treeSelects(List<PECodeDictDTO> query)
        {
            // Recursively builds tree nodes for the given entries. Children are found by ParentId
            // in CodeDictList, not in the argument, so CodeDictList must already hold the full
            // dictionary. Example: entries 1 (parent 0), 5 and 6 (parent 1) and 7 (parent 5) give
            // 1 { 5 { 7 }, 6 }.
            ObservableCollection<CodeDictTreeModel> keyValuePair = new ObservableCollection<CodeDictTreeModel>();
            for (int i = 0; i < query.Count; i++)
            {
                List<PECodeDictDTO> equipmentRuleStepList1 = new List<PECodeDictDTO>();
                var dictTreeModel = new CodeDictTreeModel();
                // All entries whose ParentId equals this node's Id become its children. The
                // recursion ends only when ParentId links form a tree without cycles.
                equipmentRuleStepList1 = CodeDictList.Where(q => q.ParentId == query[i].Id).ToList<PECodeDictDTO>();
                dictTreeModel.Id = query[i].Id;
                dictTreeModel.Name = query[i].DictName;
                dictTreeModel.DictCode = query[i].DictCode;
                dictTreeModel.ParentId = query[i].ParentId;
                // 判断是否有生成树的数据
                if (equipmentRuleStepList1.Count != 0)
                {
                    dictTreeModel.Children = treeSelects(equipmentRuleStepList1);
                }
                else
                {
                    // Leaves get null Children, not an empty collection. Callers therefore guard
                    // with ?. or ?? Enumerable.Empty before enumerating.
                    dictTreeModel.Children = null;
                }
                keyValuePair.Add(dictTreeModel);
            }
            return keyValuePair;
        }

        /// <summary>
        /// 职业禁忌症
        /// </summary>
        /// <param name="tabooName"></param>
        public void Contraindications(string tabooName)
        {
            // Always starts from a new collection, so the selectable list reflects only the names
            // currently in the text.
            PECodeDictDTOs = new ObservableCollection<PECodeDictDTO>();
            if (tabooName != "")
            {
                // Each name is matched against the first-level nodes under the contraindication
                // root. For "A;", the split gives "A" and "", and the empty piece matches only a
                // node whose Name is empty.
                var tabooNameList = tabooName.Split(";");
                for (int i = 0; i < tabooNameList.Length; i++)
                {
                    string s = tabooNameList[i];
                    foreach (var contraindications in ContraindicationsList.Children.Where(q => q.Name == s).ToList())
                    {
                        // Adds the factor's own dictionary entry, then each child's entry. In the
                        // result, children have ParentId equal to the factor's Id, which is how
                        // SaveCmd later selects the checked children of one factor.
                        PECodeDictDTOs.Add(CodeDictList.Where(q => q.Id == contraindications.Id).FirstOrDefault());
                        foreach (var contraindications1 in contraindications.Children ?? Enumerable.Empty<CodeDictTreeModel>())
                        {
                            PECodeDictDTOs.Add(CodeDictList.Where(q => q.Id == contraindications1.Id).FirstOrDefault());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one result per name in a semicolon list, copying the identifying fields from the
        /// risk factor with that exact name. Names not in RiskFactorsList are skipped without
        /// error, and each result gets a new snowflake Id.
        /// </summary>
        private void Add(string tabooName, string code, string remark)
        {
            foreach (var tabooNameT in tabooName.Split(";").ToList().Where(q => q != "").ToList())
            {
                var badrsnsDTO = RiskFactorsList.Where(q => q.RiskFactorsName == tabooNameT).FirstOrDefault();
                if (badrsnsDTO != null)
                {
                    var badrsnsResultDto = new BadrsnsResultDTO
                    {
                        Id = PubId.SnowflakeId,
                        CodeType = code,
                        TJBH = badrsnsDTO.TJBH,
                        ZYB_BADRSNS_ID = badrsnsDTO.Id,
                        RiskFactorsName = badrsnsDTO.RiskFactorsName,
                        RiskFactorsCode = badrsnsDTO.RiskFactorsCode,
                        Remark = remark
                    };
                    badrsnsResultDtos.Add(badrsnsResultDto);
                }
            }
        }

        /// <summary>
        /// Drops every result with the given code type. ToList copies the matches first, so the
        /// list is not changed while it is being enumerated.
        /// </summary>
        private void Remove(string code)
        {
            foreach (var badrsnsResultDto in badrsnsResultDtos.Where(q => q.CodeType == code).ToList())
            {
                badrsnsResultDtos.Remove(badrsnsResultDto);
            }
        }
        /// <summary>
        /// 疑似职业病
        /// </summary>
        /// <param name="tabooName"></param>
        public void Suspected(string tabooName)
        {
            // Mirror of Contraindications for the suspected subtree. It rebuilds PECodeDictDTOs1
            // with each named factor's entry followed by its children's entries.
            PECodeDictDTOs1 = new ObservableCollection<PECodeDictDTO>();
            if (tabooName != "")
            {
                var tabooNameList = tabooName.Split(";");
                for (int i = 0; i < tabooNameList.Length; i++)
                {
                    string s = tabooNameList[i];
                    foreach (var Suspected in SuspectedList.Children.Where(q => q.Name == s).ToList())
                    {
                        PECodeDictDTOs1.Add(CodeDictList.Where(q => q.Id == Suspected.Id).FirstOrDefault());
                        foreach (var Suspected1 in Suspected.Children ?? Enumerable.Empty<CodeDictTreeModel>())
                        {
                            PECodeDictDTOs1.Add(CodeDictList.Where(q => q.Id == Suspected1.Id).FirstOrDefault());
                        }
                    }
                }
            }
        }
        #endregion

        #region 命令
        public RelayCommand<PECodeDictDTO> SaveCmd
        {
            get
            {
                // Created on first access and then reused. Each run rebuilds the full result list
                // from the current screen state and passes it to Save.
                return _saveCmd ?? (_saveCmd = new RelayCommand<PECodeDictDTO>(
                               async (PECodeDictDTO header) =>
                               {
                                   // Starts from a new list, so the saved set is exactly what the
                                   // current texts and checked entries describe.
                                   badrsnsResultDtos = new List<BadrsnsResultDTO>();
                                   Remove("12001");
                                   // The three text-only categories each produce one result per
                                   // name, with an empty Remark except for the free-text
                                   // other-disease remark.
                                   if (!string.IsNullOrEmpty(NoAbnormalityWasFoundTxt))
                                   {
                                       Add(NoAbnormalityWasFoundTxt, "12001", "");
                                   }
                                   Remove("12002");
                                   if (!string.IsNullOrEmpty(ReviewTxt))
                                   {
                                       Add(ReviewTxt, "12002", "");
                                   }
                                   Remove("12005");
                                   if (!string.IsNullOrEmpty(OtherDiseasesTxt))
                                   {
                                       Add(OtherDiseasesTxt, "12005", OtherDiseasesText);
                                   }
                                   // Inside this loop the name ContraindicationsNameTxt is the
                                   // loop variable, one factor name, and it shadows the property;
                                   // only the collection expression reads the property.
                                   foreach (var ContraindicationsNameTxt in (ContraindicationsNameTxt ?? "").Split(";").ToList().Where(q => q != "").ToList())
                                   {
                                       var Contraindications = ContraindicationsList.Children.Where(q => q.Name == ContraindicationsNameTxt).FirstOrDefault();
                                       if (Contraindications != null)
                                       {
                                           // Keeps only checked entries whose parent is this
                                           // factor, that is, the chosen children; the factor's
                                           // own entry has a different ParentId. Each one yields a
                                           // result whose Remark is the child's Id, the value
                                           // DetailedAsync matches against when it reloads.
                                           var Contraindications1 = PECodeDictDTOs.Where(q => q.IsChecked==true && q.ParentId == Contraindications.Id).ToList();
                                           // Looks up the risk factor by the tree node's name, so
                                           // the dictionary name and the risk factor name must
                                           // match exactly for the copied fields to come from the
                                           // right factor.
                                           var badrsnsDTO = RiskFactorsList.Where(q => q.RiskFactorsName == Contraindications.Name).FirstOrDefault();
                                           foreach (var le in Contraindications1)
                                           {
                                               var badrsnsResultDto = new BadrsnsResultDTO
                                               {
                                                   Id = PubId.SnowflakeId,
                                                   CodeType = "12004",
                                                   TJBH = badrsnsDTO.TJBH,
                                                   ZYB_BADRSNS_ID = badrsnsDTO.Id,
                                                   RiskFactorsName = badrsnsDTO.RiskFactorsName,
                                                   RiskFactorsCode = badrsnsDTO.RiskFactorsCode,
                                                   Remark = le.Id.ToString()
                                               };
                                               badrsnsResultDtos.Add(badrsnsResultDto);
                                           }
                                       }
                                   }
                                   // Same per-child expansion for the suspected subtree, reading
                                   // PECodeDictDTOs1. A factor named in the text but with no
                                   // checked child produces no result.
                                   foreach (var SuspectedTxt in (SuspectedTxt ?? "").Split(";").ToList().Where(q => q != "").ToList())
                                   {
                                       var Suspected = SuspectedList.Children.Where(q => q.Name == SuspectedTxt).FirstOrDefault();
                                       if (Suspected != null)
                                       {
                                           var Suspected1 = PECodeDictDTOs1.Where(q => q.IsChecked && q.ParentId == Suspected.Id).ToList();
                                           var badrsnsDTO = RiskFactorsList.Where(q => q.RiskFactorsName == Suspected.Name).FirstOrDefault();
                                           foreach (var le in Suspected1)
                                           {
                                               var badrsnsResultDto = new BadrsnsResultDTO
                                               {
                                                   Id = PubId.SnowflakeId,
                                                   CodeType = "12003",
                                                   TJBH = badrsnsDTO.TJBH,
                                                   ZYB_BADRSNS_ID = badrsnsDTO.Id,
                                                   RiskFactorsName = badrsnsDTO.RiskFactorsName,
                                                   RiskFactorsCode = badrsnsDTO.RiskFactorsCode,
                                                   Remark = le.Id.ToString()
                                               };
                                               badrsnsResultDtos.Add(badrsnsResultDto);
                                           }
                                       }
                                   }
                                   // Sends the whole rebuilt list for this record in a single
                                   // call.
                                   _badrsnsResultClientServices.Save(badrsnsResultDtos);
                               }));
            }
        }

        #endregion
        #region 属性
        /// <summary>
        /// 列表数据集
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get
            {
                // A property-changed notification fires only when the collection is replaced, as
                // the search does, not when items are added to it.
                return _registerInfoSearchDtoList;
            }
            set
            {
                _registerInfoSearchDtoList = value;
                RaisePropertyChanged(() => RegisterInfoSearchDtoList);
            }
        }
        /// <summary>
        /// 查询条件
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get
            {
                return _registerInfoSearchDto;
            }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(() => RegisterInfoSearchDto);
            }
        }
        /// <summary>
        /// 危害因素
        /// </summary>
        public virtual ObservableCollection<BadrsnsDTO> RiskFactorsList
        {
            get
            {
                return _riskFactorsList;
            }
            set
            {
                // DetailedAsync replaces this on each selection. Add and SaveCmd look factors up
                // here by exact RiskFactorsName.
                _riskFactorsList = value;
                RaisePropertyChanged(() => RiskFactorsList);
            }
        }
        /// <summary>
        /// 其它疾病
        /// </summary>
        public virtual string OtherDiseasesTxt
        {
            get
            {
                return _otherDiseasesTxt;
            }
            set
            {
                _otherDiseasesTxt = value;
                RaisePropertyChanged(() => OtherDiseasesTxt);
            }
        }
        /// <summary>
        /// 未见异常
        /// </summary>
        public virtual string NoAbnormalityWasFoundTxt
        {
            get
            {
                return _noAbnormalityWasFoundTxt;
            }
            set
            {
                _noAbnormalityWasFoundTxt = value;
                RaisePropertyChanged(() => NoAbnormalityWasFoundTxt);
            }
        }

        /// <summary>
        /// 复查
        /// </summary>
        public virtual string ReviewTxt
        {
            get
            {
                return _reviewTxt;
            }
            set
            {
                _reviewTxt = value;
                RaisePropertyChanged(() => ReviewTxt);
            }
        }
        /// <summary>
        /// 其他疾病输入框
        /// </summary>
        public virtual string OtherDiseasesText
        {
            get
            {
                return _otherDiseasesText;
            }
            set
            {
                // Holds the free-text remark that SaveCmd stores on each other-disease result.
                _otherDiseasesText = value;
                RaisePropertyChanged(() => OtherDiseasesText);
            }
        }
        /// <summary>
        /// 职业禁忌症树状
        /// </summary>
        public virtual CodeDictTreeModel ContraindicationsList
        {
            get
            {
                return _contraindicationsList;
            }
            set
            {
                // The contraindication subtree root. Its Children are the risk-factor nodes that
                // name lookups search.
                _contraindicationsList = value;
                RaisePropertyChanged(() => ContraindicationsList);
            }
        }
        /// <summary>
        /// 疑似职业病
        /// </summary>
        public virtual CodeDictTreeModel SuspectedList
        {
            get
            {
                return _suspectedList;
            }
            set
            {
                // The suspected subtree root, used the same way by Suspected, DetailedAsync and
                // SaveCmd.
                _suspectedList = value;
                RaisePropertyChanged(() => SuspectedList);
            }
        }
        /// <summary>
        /// 无异常选择项
        /// </summary>
        public virtual bool IsNoabnormal
        {
            get
            {
                return _isNoabnormal;
            }
            set
            {
                _isNoabnormal = value;
                RaisePropertyChanged(() => IsNoabnormal);
            }
        }
        /// <summary>
        /// 复查选择项
        /// </summary>
        public virtual bool Reviewcheck
        {
            get
            {
                return _reviewcheck;
            }
            set
            {
                _reviewcheck = value;
                RaisePropertyChanged(() => Reviewcheck);
            }
        }
        /// <summary>
        /// 其他疾病选择项
        /// </summary>
        public virtual bool OtherDiseasescheck
        {
            get
            {
                return _otherDiseasescheck;
            }
            set
            {
                _otherDiseasescheck = value;
                RaisePropertyChanged(() => OtherDiseasescheck);
            }
        }
        /// <summary>
        /// 职业禁忌症选择项
        /// </summary>
        public virtual bool Contraindicationscheck
        {
            get
            {
                return _contraindicationscheck;
            }
            set
            {
                _contraindicationscheck = value;
                RaisePropertyChanged(() => Contraindicationscheck);
            }
        }
        /// <summary>
        /// 疑似职业病选择项
        /// </summary>
        public virtual bool Suspectedcheck
        {
            get
            {
                return _suspectedcheck;
            }
            set
            {
                _suspectedcheck = value;
                RaisePropertyChanged(() => Suspectedcheck);
            }
        }
        /// <summary>
        /// 职业禁忌症
        /// </summary>
        public virtual string ContraindicationsNameTxt
        {
            get
            {
                return _contraindicationsNameTxt;
            }
            set
            {
                // The field is stored before Contraindications runs, because that method reads the
                // new text; the list rebuild then completes before listeners hear of the text
                // change.
                _contraindicationsNameTxt = value;
                // Any change to this text discards all checked states in PECodeDictDTOs by
                // building a new collection from the dictionary entries.
                Contraindications(ContraindicationsNameTxt);
                RaisePropertyChanged(() => ContraindicationsNameTxt);
            }
        }
        /// <summary>
        /// 疑似职业病
        /// </summary>
        public virtual string SuspectedTxt
        {
            get
            {
                return _suspectedTxt;
            }
            set
            {
                // Same ordering as ContraindicationsNameTxt: store, rebuild PECodeDictDTOs1
                // through Suspected, then notify.
                _suspectedTxt = value;
                Suspected(SuspectedTxt);
                RaisePropertyChanged(() => SuspectedTxt);
            }
        }
        /// <summary>
        /// 职业禁忌症字典集合
        /// </summary>
        public virtual List<PECodeDictDTO> CodeDictList
        {
            get
            {
                return _codeDictList;
            }
            set
            {
                // Replacing this list does not rebuild the tree. DetailedAsync calls treeSelects
                // itself right after loading it.
                _codeDictList = value;
                RaisePropertyChanged(() => CodeDictList);
            }
        }
        /// <summary>
        /// 职业禁忌症能选的
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> PECodeDictDTOs
        {
            get
            {
                return _pECodeDictDTOs;
            }
            set
            {
                // Replaced whole on each Contraindications call, so bindings see a new collection
                // rather than item changes.
                _pECodeDictDTOs = value;
                RaisePropertyChanged(() => PECodeDictDTOs);
            }
        }
        /// <summary>
        /// 疑似职业病能选的
        /// </summary>
        public virtual ObservableCollection<PECodeDictDTO> PECodeDictDTOs1
        {
            get
            {
                return _pECodeDictDTOs1;
            }
            set
            {
                // Replaced whole on each Suspected call. SaveCmd reads its IsChecked flags.
                _pECodeDictDTOs1 = value;
                RaisePropertyChanged(() => PECodeDictDTOs1);
            }
        }
        /// <summary>
        /// 危害因素结果
        /// </summary>
        public virtual List<BadrsnsResultDTO> badrsnsResultDtos
        {
            get
            {
                return _badrsnsResultDtos;
            }
            set
            {
                // SaveCmd assigns a new list here at the start of each save, and Add and Remove
                // then work on that list.
                _badrsnsResultDtos = value;
                RaisePropertyChanged(() => badrsnsResultDtos);
            }
        }
        /// <summary>
        /// 选中的
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoRecordDto
        {
            get
            {
                return _registerInfoRecordDto;
            }
            set
            {
                // Only the null-selection path replaces this object. Loading a record assigns its
                // nested DTOs instead.
                _registerInfoRecordDto = value;
                RaisePropertyChanged(() => RegisterInfoRecordDto);
            }
        }
        #endregion
    }
}
