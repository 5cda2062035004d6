/*
 * Builds the examination-result tree for one registration. InitAsync uses EPCode to load the
 * registration, then the archive it points to, then all personal-history dictionary entries. The
 * entries are narrowed to those marked 0 or marked with the archive's sex, sorted by Sort, and
 * treeSelects nests them into CodeDictTreeModel nodes by following ParentId links. EPCode must be
 * set before InitAsync runs. treeSelects reads ExaminationResultDtoTreeList, so that list has to
 * be filled first.
 */
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases
{
    public class ExaminationResultViewModel : BaseViewModel
    {
        /// <summary>
        /// 体检结论客户端服务
        /// </summary>
        private PersonalHistoryDictionariesClientServices _personalHistoryDictionariesClientServices;

        /// <summary>
        /// 体检信息客户端客户端服务
        /// </summary>
        private PatientRegisterClientServices _medicalRegisterClientServices;

        /// <summary>
        /// 档案管理客户端服务
        /// </summary>
        private MedicalArchiveClientServices _medicalArchiveClientServices;

        private MedicalRegisterDTO _medicalRegister;

        private MedicalArchiveDTO _medicalArchive;

        private ObservableCollection<PersonalHistoryDictionariesDTO> _examinationResultDtoTreeList;

        private ObservableCollection<CodeDictTreeModel> _examinationResultDtoTree;

        private string _pecode;

        /// <summary>
        /// 体检结果模型构造函数
        /// </summary>
        /// <param name="personalHistoryDictionariesClientServices">体检结论客户端服务</param>
        /// <param name="medicalRegisterClientServices">登记信息客户端服务</param>
        /// <param name="medicalArchiveClientServices">档案管理客户端服务</param>
        public ExaminationResultViewModel(PersonalHistoryDictionariesClientServices personalHistoryDictionariesClientServices
            , PatientRegisterClientServices medicalRegisterClientServices
            , MedicalArchiveClientServices medicalArchiveClientServices)
        {
            _personalHistoryDictionariesClientServices = personalHistoryDictionariesClientServices;

            _medicalRegisterClientServices = medicalRegisterClientServices;

            _medicalArchiveClientServices = medicalArchiveClientServices;
        }

        /// <summary>
        /// 模型初始化
        /// </summary>
        public async Task InitAsync()
        {
            // The archive lookup on the next line depends on the ArchiveCode of the registration
            // returned here, so the two calls run in this order.
            MedicalRegister = await _medicalRegisterClientServices.GetMedicalRegisterByIdPECode(EPCode);
            MedicalArchive = await _medicalArchiveClientServices.GetMedicalArchiveByIdArchiveCode(MedicalRegister.ArchiveCode);
            var Result = await _personalHistoryDictionariesClientServices.GetAllPersonalHistoryDictionaries();
            // The full result is assigned first, and the next line rebuilds the list from it, so
            // the property is set twice and raises two changes.
            ExaminationResultDtoTreeList = new ObservableCollection<PersonalHistoryDictionariesDTO>(Result);
            // Keeps entries whose Sex is 0 or equals the archive's sex as an integer string; for
            // an archive with Sex 2 that is entries marked 0 or 2. Sort goes through
            // Convert.ToInt32, so it must hold an integer string, and this order carries into
            // sibling order in the tree.
            ExaminationResultDtoTreeList = new ObservableCollection<PersonalHistoryDictionariesDTO>(ExaminationResultDtoTreeList.Where(q => q.Sex == "0" || q.Sex == (Convert.ToInt32(MedicalArchive.Sex).ToString())).OrderBy(q => Convert.ToInt32(q.Sort)).ToList());
            // Roots are entries named 检查结果控件 with ParentId 0, and each root's whole subtree is
            // built from the filtered list.
            ExaminationResultDtoTree = new ObservableCollection<CodeDictTreeModel>(treeSelects(ExaminationResultDtoTreeList.Where(q => q.DictName == "检查结果控件" && q.ParentId == 0).ToList()));
            if (ExaminationResultDtoTree != null && ExaminationResultDtoTree.Count > 0)
            {
                // Only the first root's children are kept, so the shown tree starts one level
                // below the root; a root without children leaves this property null.
                ExaminationResultDtoTree = ExaminationResultDtoTree[0].Children;
            }
        }

        /// <summary>
        /// Recursively copies each entry into a CodeDictTreeModel and fills its Children from
        /// entries in ExaminationResultDtoTreeList whose ParentId equals its Id. Recursion goes as
        /// deep as the tree.
        /// </summary>
        public ObservableCollection<CodeDictTreeModel> treeSelects(List<PersonalHistoryDictionariesDTO> query)
        {
            ObservableCollection<CodeDictTreeModel> Tree = new ObservableCollection<CodeDictTreeModel>();
            for (var i = 0; i < query.Count; i++)
            {
                List<PersonalHistoryDictionariesDTO> _query = new List<PersonalHistoryDictionariesDTO>();
                CodeDictTreeModel CodeDictModel = new CodeDictTreeModel();
                // Children are searched in the filtered, sorted list, so an entry dropped by the
                // sex filter takes its whole subtree with it, and siblings keep Sort order.
                _query = ExaminationResultDtoTreeList.Where(q => q.ParentId == query[i].Id).ToList();
                CodeDictModel.Id = query[i].Id;
                CodeDictModel.Name = query[i].DictName;
                CodeDictModel.Value = query[i].DictValue;
                CodeDictModel.ControlType = query[i].ControlType;
                CodeDictModel.DataSource = query[i].DataSource;
                if (_query.Count != 0)
                {
                    CodeDictModel.Children = treeSelects(_query);
                }
                else
                {
                    // Leaves get null rather than an empty collection, so code walking the tree
                    // must check Children before iterating.
                    CodeDictModel.Children = null;
                }
                Tree.Add(CodeDictModel);
            }
            return Tree;
        }

        /// <summary>
        /// 体检登记瞬时对象
        /// </summary>
        public virtual MedicalRegisterDTO MedicalRegister
        {
            get => _medicalRegister;

            set
            {
                _medicalRegister = value;
                RaisePropertyChanged();
            }
        }

        public virtual MedicalArchiveDTO MedicalArchive
        {
            get => _medicalArchive;

            set
            {
                _medicalArchive = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 获取体检经历控件,树集合
        /// </summary>
        public virtual ObservableCollection<PersonalHistoryDictionariesDTO> ExaminationResultDtoTreeList
        {
            get => _examinationResultDtoTreeList;

            set
            {
                _examinationResultDtoTreeList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 体检结果树
        /// </summary>
        public virtual ObservableCollection<CodeDictTreeModel> ExaminationResultDtoTree
        {
            get => _examinationResultDtoTree;

            set
            {
                _examinationResultDtoTree = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 体检编码
        /// </summary>
        public virtual string EPCode
        {
            get => _pecode;

            set
            {
                _pecode = value;
                RaisePropertyChanged();
            }
        }

    }
}
