/*
 * Backs a form for entering one follow-up record for an exam code. The caller sets PECode and
 * Title and calls Add to start a fresh record stamped with the current time and the logged-in user
 * name. SaveCmd then copies the current PECode onto that record, sends it through the follow-up
 * record client service and shows the message the service returns. Each setter raises a change
 * notification so bound views refresh.
 */
using System;
using DevExpress.Mvvm;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.DTO.BookingSystem.PE.FollowUp;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.Statistics
{
    /// <summary>
    /// 随访记录填写
    /// </summary>
    public class FillInRecordsViewModel : BaseViewModel
    {
        private readonly FollowUpRecordClientServices _followUpRecordClientServices;

        public FillInRecordsViewModel(FollowUpRecordClientServices followUpRecordClientServices)
        {
            _followUpRecordClientServices = followUpRecordClientServices;
        }

        /// <summary>
        /// 新增一条随访记录
        /// </summary>
        public void Add()
        {
            // Replaces any record already being edited; both dates come from the local clock at
            // the moment of the call.
            FollowUpRecordDto = new FollowUpRecordDTO()
            {
                PECode = PECode,
                FollowUpDate = DateTime.Now,
                RegisterDate = DateTime.Now,
                Registrant = LoginUserInstanceModel.UserName,
            };
        }

        private DelegateCommand _saveCmd;

        /// <summary>
        /// 保存随访记录
        /// </summary>
        public DelegateCommand SaveCmd
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _saveCmd ?? (_saveCmd = new DelegateCommand(async () =>
                {
                    // There is nothing to save until Add has run or a record has been assigned.
                    if (FollowUpRecordDto == null)
                        return;

                    // PECode is copied again because the public property can change after Add
                    // built the record.
                    FollowUpRecordDto.PECode = PECode;
                    var jsonDataResult = await _followUpRecordClientServices.SaveFollowUpRecord(FollowUpRecordDto);
                    // The text comes from the service result and is shown in a success-style
                    // window.
                    NotificationExtensions.SuccessNotificationWindow("提示", jsonDataResult.Message);
                }));
            }
        }

        private string _peCode;

        /// <summary>
        /// 体检编号
        /// </summary>
        public string PECode
        {
            get { return _peCode; }
            set
            {
                _peCode = value;
                RaisePropertyChanged(nameof(PECode));
            }
        }

        private string _title;

        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private FollowUpRecordDTO _followUpRecordDto;

        /// <summary>
        /// 随访记录
        /// </summary>
        public FollowUpRecordDTO FollowUpRecordDto
        {
            get { return _followUpRecordDto; }
            set
            {
                _followUpRecordDto = value;
                RaisePropertyChanged(nameof(FollowUpRecordDto));
            }
        }
    }
}
