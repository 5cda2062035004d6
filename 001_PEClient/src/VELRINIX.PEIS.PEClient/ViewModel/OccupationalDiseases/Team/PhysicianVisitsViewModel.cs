/*
 * Lists occupational-disease exam registrations. The constructor prepares default criteria limited
 * to that check type and to the whole of today. InitOccupationalDiseaseSearch sends those criteria
 * to the registration service and replaces the bound list with the result. Callers may edit
 * RegisterInfoSearchDto before searching, because the search reads whatever the criteria hold at
 * call time.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.WebFramework.Enums;

namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.Team
{
    /// <summary>
    /// 医生问诊：职业病体检者列表
    /// </summary>
    public class PhysicianVisitsViewModel : BaseViewModel
    {
        /// <summary>
        /// 登记客户端服务
        /// </summary>
        private PatientRegisterClientServices _patientRegisterClientServices;

        /// <summary>
        /// Created by this initializer so the constructor can fill its nested DTOs before any
        /// caller assigns new criteria.
        /// </summary>
        private RegisterInfoDTO _registerInfoSearchDto = new RegisterInfoDTO();

        private ObservableCollection<RegisterInfoSearchDTO> _registerInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>();

        /// <summary>
        /// 构造函数 服务注入
        /// </summary>
        /// <param name="patientRegisterClientServices">登记客户端服务</param>
        public PhysicianVisitsViewModel(PatientRegisterClientServices patientRegisterClientServices)
        {
            _patientRegisterClientServices = patientRegisterClientServices;
            // Archive criteria start as an empty DTO, and register criteria carry only the
            // occupational-disease check type.
            RegisterInfoSearchDto.MedicalArchiveDto = new MedicalArchiveDTO();
            RegisterInfoSearchDto.MedicalRegisterDto = new MedicalRegisterDTO
            {
                CheckType = CheckTypeEnum.OccupationalDisease.EnumValueToString()
            };
            // Today's date is formatted with fixed times and parsed back, which gives the day's
            // start at 00:00:00 and its end at 23:59:59.
            RegisterInfoSearchDto.StartDateTime = DateTime.Now.ToString("yyyy-MM-dd 00:00:00").ToDateTime();
            RegisterInfoSearchDto.EndDateTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59").ToDateTime();
        }

        /// <summary>
        /// 查询职业病体检者
        /// </summary>
        public async Task InitOccupationalDiseaseSearch()
        {
            var registerInfoSearchDtos = await _patientRegisterClientServices.GetRegisterInfoSearchsDto(RegisterInfoSearchDto);
            // A new collection replaces the old one and raises one change for the property,
            // instead of the existing collection being updated in place.
            RegisterInfoSearchDtoList = new ObservableCollection<RegisterInfoSearchDTO>(registerInfoSearchDtos);
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        public virtual RegisterInfoDTO RegisterInfoSearchDto
        {
            get { return _registerInfoSearchDto; }
            set
            {
                _registerInfoSearchDto = value;
                RaisePropertyChanged(() => RegisterInfoSearchDto);
            }
        }

        /// <summary>
        /// 职业病体检者列表
        /// </summary>
        public virtual ObservableCollection<RegisterInfoSearchDTO> RegisterInfoSearchDtoList
        {
            get { return _registerInfoSearchDtoList; }
            set
            {
                _registerInfoSearchDtoList = value;
                RaisePropertyChanged(() => RegisterInfoSearchDtoList);
            }
        }
    }
}
