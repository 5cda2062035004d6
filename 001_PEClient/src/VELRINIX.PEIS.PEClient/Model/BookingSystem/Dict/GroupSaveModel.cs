/*
 * Holds the save conditions for a group booking as bindable properties: unit, batch, group,
 * department name and code, exam date, register type and secrecy level. Each setter stores the
 * value and then raises PropertyChanged under its own property name, taken from the caller member
 * name, so bound controls refresh. Nothing validates or links the fields; for example, Department
 * and DepartmentCode are set independently of each other.
 */
using System;
using GalaSoft.MvvmLight;

namespace VELRINIX.PEIS.PEClient.Model.BookingSystem.Dict
{
    /// <summary>
    /// 团体预约登记的保存条件（属性变化通知界面）
    /// </summary>
    public class GroupSaveModel : ObservableObject
    {
        private string _physicalExaminationUnit;
        private string _batch;
        private string _groupName;
        private string _department;
        private string _departmentCode;
        private DateTime _datePhysicalExamination;
        private string _registerType2;
        private string _secrecyLevel;

        /// <summary>
        /// 体检单位编号
        /// </summary>
        public string PhysicalExaminationUnit
        {
            get { return _physicalExaminationUnit; }
            // Raises PropertyChanged on every assignment, even when the new value equals the old
            // one.
            set { _physicalExaminationUnit = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// 批次（单位登记编号）
        /// </summary>
        public string Batch
        {
            get { return _batch; }
            set { _batch = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// 分组
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; RaisePropertyChanged(); }
        }
        public string Department
        {
            get { return _department; }
            set { _department = value; RaisePropertyChanged(); }
        }
        public string DepartmentCode
        {
            get { return _departmentCode; }
            set { _departmentCode = value; RaisePropertyChanged(); }
        }
        public DateTime DatePhysicalExamination
        {
            // A non-nullable DateTime, so it reads DateTime.MinValue until something assigns it.
            get { return _datePhysicalExamination; }
            set { _datePhysicalExamination = value; RaisePropertyChanged(); }
        }
        public string RegisterType2
        {
            get { return _registerType2; }
            set { _registerType2 = value; RaisePropertyChanged(); }
        }
        public string SecrecyLevel
        {
            get { return _secrecyLevel; }
            set { _secrecyLevel = value; RaisePropertyChanged(); }
        }
    }
}
