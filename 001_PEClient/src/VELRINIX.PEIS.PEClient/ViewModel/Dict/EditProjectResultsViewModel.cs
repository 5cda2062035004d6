/*
 * View model for a dialog that edits one project result. The caller constructs it and then calls
 * Init with the result and its department. Init loads the medical advices that belong to that
 * department. The save command copies Result into Describe, stores the result, shows a message and
 * closes the window passed in as the command parameter.
 */
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VELRINIX.PEIS.PEClient.ViewModel.Dict
{
    public class EditProjectResultsViewModel : ViewModelBase
    {
        #region 服务及命令
        private readonly MedicalAdvicesClientServices _medicalAdvicesClientServices;
        private readonly ProjectResultsClientServices _projectResultsClientServices;
        #region 绑定
        DelegateCommand<System.Windows.Window> _saveProjectResultsCmd;
        List<MedicalAdviceDTO> _diseaseSituationList;
        DepartmentCodeDTO _departmentCodeDto;
        ProjectResultsDTO _projectResultsDTO;

        #endregion

        #endregion

        #region 构造函数 初始化   
        public EditProjectResultsViewModel(MedicalAdvicesClientServices medicalAdvicesClientServices, ProjectResultsClientServices projectResultsClientServices)
        {
            _medicalAdvicesClientServices = medicalAdvicesClientServices;
            _projectResultsClientServices = projectResultsClientServices;
        }


        /// <summary>
        /// DepartmentCodeDto has to be set before GetDiseaseSituationList runs, because its filter
        /// reads DeptCode.
        /// </summary>
        public void Init(ProjectResultsDTO projectResultsDto, DepartmentCodeDTO departmentCodeDto)
        {
            ProjectResultsDto = projectResultsDto; DepartmentCodeDto = departmentCodeDto;
            GetDiseaseSituationList();


        }

        /// <summary>
        /// This is async void, so Init returns before the list arrives. The list first holds every
        /// advice and then only those whose trimmed DepartmentCode matches the department.
        /// </summary>
        public async void GetDiseaseSituationList()
        {
            DiseaseSituationList = await _medicalAdvicesClientServices.GetMedicalAdvices();
            DiseaseSituationList = DiseaseSituationList.Where(q => q.DepartmentCode.Trim() == DepartmentCodeDto.DeptCode.Trim()).ToList();
        }

        #endregion

        #region 命令
        public DelegateCommand<System.Windows.Window> SaveProjectResultsCmd
        {
            get
            {
                // The window comes in as the command parameter, so the view must bind
                // CommandParameter to its own window for Close to work.
                return _saveProjectResultsCmd = new DelegateCommand<System.Windows.Window>(async (System.Windows.Window window) =>
                {
                    // With no result loaded, the command does nothing and the window stays open.
                    if (ProjectResultsDto != null)
                    {
                        // Describe is overwritten with Result before saving, so any separate
                        // description already on the object is lost.
                        ProjectResultsDto.Describe = ProjectResultsDto.Result;
                        await _projectResultsClientServices.SaveProjectResult(ProjectResultsDto);
                        MessageBoxExtensions.Info("保存成功");

                        window.Close();
                    }

                });


            }
        }
        #endregion

        #region


        public virtual List<MedicalAdviceDTO> DiseaseSituationList
        {
            get
            {
                return _diseaseSituationList;
            }
            set
            {
                _diseaseSituationList = value;
                RaisePropertyChanged(nameof(DiseaseSituationList));
            }
        }
        public DepartmentCodeDTO DepartmentCodeDto
        {
            get
            {
                return _departmentCodeDto;
            }
            set
            {
                _departmentCodeDto = value;
                RaisePropertyChanged(nameof(DepartmentCodeDto));
            }
        }
        public virtual ProjectResultsDTO ProjectResultsDto
        {
            get
            {
                return _projectResultsDTO;
            }
            set
            {
                _projectResultsDTO = value;
                RaisePropertyChanged(nameof(ProjectResultsDto));
            }
        }
        #endregion
    }
}
