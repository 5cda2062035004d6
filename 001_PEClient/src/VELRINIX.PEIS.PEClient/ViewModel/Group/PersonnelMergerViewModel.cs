/*
 * Backs a personnel-merge window. On construction it loads the full code dictionary and derives
 * the marital-status options from it. On save it copies the edited name, phone numbers and sex
 * from MedicalArchiveModels onto MedicalArchiveDtos, pairing each model with a DTO by ArchiveCode.
 * It then closes the open PersonnelMergerView window and sends every DTO to the archive service.
 * Both lists are filled from outside this class.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.View.Group;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.PEClient.ViewModel.Group
{
    public class PersonnelMergerViewModel : ViewModelBase
    {
        /// <summary>
        /// 字典管理客户端服务
        /// </summary>
        private PECodeDictClientServices _codeDictClientServices;

        /// <summary>
        /// 档案管理
        /// </summary>
        private MedicalArchiveClientServices _medicalArchiveClientServices;

        /// <summary>
        /// 婚育状况
        /// </summary>
        private List<PECodeDictDTO> _maritalStatusList = new List<PECodeDictDTO>();

        /// <summary>
        /// 婚育状况
        /// </summary>
        private List<string> _maritalStatusListText = new List<string>();

        private List<PECodeDictDTO> _codeDictList = new List<PECodeDictDTO>();

        private List<MedicalArchiveDTO> _medicalArchiveDtos = new List<MedicalArchiveDTO>();

        private List<MedicalAppointmentDTO> _medicalAppointmentDtos = new List<MedicalAppointmentDTO>();
        private List<MedicalArchiveModel> _medicalArchiveModels = new List<MedicalArchiveModel>();

        /// <summary>
        /// 人员合并视图模型构造函数
        /// </summary>
        public PersonnelMergerViewModel(PECodeDictClientServices codeDictClientServices, MedicalArchiveClientServices medicalArchiveClientServices)
        {
            _codeDictClientServices = codeDictClientServices;
            _medicalArchiveClientServices = medicalArchiveClientServices;
            // InitAsync is started but not awaited, so CodeDictList and the marital-status lists
            // are filled after the constructor returns, once the dictionary request completes.
            InitAsync();
        }

        public async Task InitAsync()
        {
            CodeDictList = await _codeDictClientServices.GetAllCodeDicts();
            // The entry with pinyin code HYZK serves as the parent, and its direct children become
            // the marital-status options.
            MaritalStatusList = GetPECodeDictDtoByPidPinyin("HYZK");
            foreach (var code in MaritalStatusList)
            {
                // Names are added to the existing list rather than a new one, so these additions
                // raise no property change for the view.
                MaritalStatusListText.Add(code.DictName);
            }
        }

        /// <summary>
        /// 按照拼音码获取
        /// </summary>
        /// <param name="pinyin"></param>
        /// <returns></returns>
        public List<PECodeDictDTO> GetPECodeDictDtoByPidPinyin(string pinyin)
        {
            // Takes the Id of the first entry whose PinyinCode matches and passes it through ToInt
            // to a string, which long.Parse reads back below; for example, a match with Id 12
            // makes the result every entry whose ParentId is 12.
            var codeDictDto = (CodeDictList
              .Where(q => q.PinyinCode == pinyin)
              .FirstOrDefault())?.Id.ToInt().ToString();
            // With no matching entry the chain yields null, and an empty list is returned without
            // any lookup.
            if (codeDictDto == null)
            {
                return new List<PECodeDictDTO>();
            }
            return CodeDictList
                  .Where(q => q.ParentId == long.Parse(codeDictDto))
                  .ToList();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public RelayCommand SaveCmd
        {
            get
            {
                // The Lazy is created and read inside the same getter, so each read of SaveCmd
                // builds a new RelayCommand; false is MvvmLight's keepTargetAlive argument.
                return new Lazy<RelayCommand>(() => new RelayCommand(SaveAsync, false)).Value;
            }
        }

        private async void SaveAsync()
        {
            foreach (var MedicalArchiveModel in MedicalArchiveModels)
            {
                // Each edited model is paired with its DTO by ArchiveCode, and the DTO's fields
                // are overwritten in place, so the list sent below carries the edits.
                var model = MedicalArchiveDtos.FirstOrDefault(q => q.ArchiveCode == MedicalArchiveModel.ArchiveCode);
                model.Name = MedicalArchiveModel.Name;
                model.PhoneNumber = MedicalArchiveModel.PhoneNumber;
                model.ContactNumber = MedicalArchiveModel.ContactNumber;
                // Only the exact string 男 maps to 1; any other value, including null or empty,
                // maps to 2.
                if (MedicalArchiveModel.Sex == "男")
                {
                    model.Sex = 1;
                }
                else
                {
                    model.Sex = 2;
                }
            }
            // The first open PersonnelMergerView, if there is one, is closed before the update is
            // sent, and the update call below is not awaited.
            var view = System.Windows.Application.Current.Windows.OfType<PersonnelMergerView>().FirstOrDefault();
            view?.Close();
            // Every DTO is sent, including any with no matching model, which keeps the values it
            // was loaded with.
            _medicalArchiveClientServices.UpdateMedicalArchive(MedicalArchiveDtos);
        }

        public virtual List<PECodeDictDTO> MaritalStatusList
        {
            get => _maritalStatusList;

            set
            {
                _maritalStatusList = value;
                RaisePropertyChanged();
            }
        }

        public virtual List<string> MaritalStatusListText
        {
            get => _maritalStatusListText;

            set
            {
                _maritalStatusListText = value;
                RaisePropertyChanged();
            }
        }

        public virtual List<PECodeDictDTO> CodeDictList
        {
            get => _codeDictList;

            set
            {
                _codeDictList = value;
                RaisePropertyChanged();
            }
        }

        public virtual List<MedicalArchiveDTO> MedicalArchiveDtos
        {
            get => _medicalArchiveDtos;

            set
            {
                _medicalArchiveDtos = value;
                RaisePropertyChanged();
            }
        }

        public virtual List<MedicalAppointmentDTO> MedicalAppointmentDtos
        {
            get => _medicalAppointmentDtos;

            set
            {
                _medicalAppointmentDtos = value;
                RaisePropertyChanged();
            }
        }

        public virtual List<MedicalArchiveModel> MedicalArchiveModels
        {
            get => _medicalArchiveModels;

            set
            {
                _medicalArchiveModels = value;
                RaisePropertyChanged();
            }
        }
    }
}
