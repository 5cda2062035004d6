/*
 * Window for merging examinee records. Init copies the given archive and appointment lists into
 * the PersonnelMergerViewModel held as DataContext and builds one display row per archive. Each
 * row takes its name and sex from the first appointment with the same ID card number. The
 * remaining fields come from the archive, whose own name is kept as SqlName.
 */
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.ViewModel.Group;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using DevExpress.Xpf.Grid;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.View.Group
{
    /// <summary>
    /// 体检人员归并界面
    /// </summary>
    public partial class PersonnelMergerView : Window
    {
        /// <summary>
        /// 体检人员归并界面
        /// </summary>
        public PersonnelMergerView()
        {
            InitializeComponent();
        }
        public void Init(List<MedicalArchiveDTO> medicalArchiveDtos, List<MedicalAppointmentDTO> medicalAppointmentDtos)
        {
            // Init relies on DataContext already being a PersonnelMergerViewModel; nothing in this
            // class sets it.
            PersonnelMergerViewModel vm = DataContext as PersonnelMergerViewModel;
            vm.MedicalArchiveDtos = medicalArchiveDtos;
            vm.MedicalAppointmentDtos = medicalAppointmentDtos;
            // The row list is replaced, not appended to, so calling Init again discards earlier
            // rows.
            vm.MedicalArchiveModels = new List<MedicalArchiveModel>();
            for (var i = 0; i < medicalArchiveDtos.Count; i++)
            {
                MedicalArchiveModel medicalArchiveModelNew = new MedicalArchiveModel();
                var medicalAppointmentDto = medicalAppointmentDtos.Where(q => q.IdCardNo == medicalArchiveDtos[i].IdCardNo).FirstOrDefault();
                medicalArchiveModelNew.Name = medicalAppointmentDto.Name;
                medicalArchiveModelNew.Sex = medicalAppointmentDto.SexEx;
                medicalArchiveModelNew.ArchiveCode = medicalArchiveDtos[i].ArchiveCode;
                medicalArchiveModelNew.Birthday = medicalArchiveDtos[i].Birthday;
                medicalArchiveModelNew.IdCardNo = medicalArchiveDtos[i].IdCardNo;
                medicalArchiveModelNew.PhoneNumber = medicalArchiveDtos[i].PhoneNumber;
                medicalArchiveModelNew.ContactNumber = medicalArchiveDtos[i].ContactNumber;
                medicalArchiveModelNew.MaritalStatus = medicalArchiveDtos[i].MaritalStatus;
                medicalArchiveModelNew.SqlName = medicalArchiveDtos[i].Name;
                vm.MedicalArchiveModels.Add(medicalArchiveModelNew);
            }
        }
    }
}
