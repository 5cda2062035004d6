/*
 * Logs a user in. It validates the entered code and password and sends them to the user service.
 * On success it copies the returned user's fields into the static LoginUserInstanceModel,
 * broadcasts LoginIn and closes the window. On failure it sets Message and broadcasts a focus
 * token for the field to correct. Init should be given the login window; otherwise Window falls
 * back to the open window whose DataContext is this instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE.System;
using VELRINIX.PEIS.PEClient.Extensions;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    /// <summary>
    /// 登录
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private readonly SysUserClientServices _sysUserClientServices;
        private string _userName;
        private string _password;
        private string _message;

        public LoginViewModel(SysUserClientServices sysUserClientServices)
        {
            _sysUserClientServices = sysUserClientServices;
        }

        /// <summary>
        /// 登录窗口
        /// </summary>
        public void Init(Window window)
        {
            Window = window;
        }

        /// <summary>
        /// 用户工号
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; RaisePropertyChanged("UserName"); }
        }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; RaisePropertyChanged("Password"); }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; RaisePropertyChanged("Message"); }
        }

        /// <summary>
        /// 登录
        /// </summary>
        public RelayCommand LoginCmd => new RelayCommand(async () => await Login());

        private async Task Login()
        {
            // A user code made only of spaces is rejected here. The password check below rejects
            // only null or empty, so a password of spaces is sent as typed.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                Message = "用户名不能为空";
                Messenger.Default.Send(string.Empty, "TextUserNameFocus");
                return;
            }
            if (string.IsNullOrEmpty(Password))
            {
                Message = "密码不能为空";
                Messenger.Default.Send(string.Empty, "TextPasswordFocus");
                return;
            }
            // The user code is trimmed before sending; the password is not.
            var result = await _sysUserClientServices.UserLogin(new LoginInMessage { UserCode = UserName.Trim(), UserPassword = Password });
            // Data is read as a JSON list of SysUserDTO, and only the first entry is used. A
            // failed call, null data or an empty list all end in the wrong-credentials message.
            var user = result != null && result.Success && result.Data != null
                ? JsonConvert.DeserializeObject<List<SysUserDTO>>(result.Data.ToString()).FirstOrDefault()
                : null;
            if (user == null)
            {
                Message = "用户名或密码错误";
                "提示".FailNotificationWindow(Message);
                Messenger.Default.Send(string.Empty, "TextPasswordFocus");
                return;
            }
            // The static user fields are filled before LoginIn is broadcast, so receivers of that
            // token already see the logged-in user.
            LoginUserInstanceModel.UserId = user.UserId;
            LoginUserInstanceModel.UserCode = user.UserCode;
            LoginUserInstanceModel.UserName = user.UserName;
            LoginUserInstanceModel.Hospital = user.Hospital;
            LoginUserInstanceModel.DefaultGuidanceSheet = user.DefaultGuidanceSheet;
            LoginUserInstanceModel.AuditPower = user.AuditPower;
            LoginUserInstanceModel.GeneralInspectionAuthority = user.GeneralInspectionAuthority;
            LoginUserInstanceModel.SaveInformationVisibility = user.SaveInformationVisibility;
            LoginUserInstanceModel.AdministrativeDeptCode = user.AdministrativeDeptCode;
            Message = string.Empty;
            Messenger.Default.Send(string.Empty, "LoginIn");
            // Window is null when neither Init nor the DataContext lookup supplied a window, and
            // then nothing is closed.
            Window?.Close();
        }
    }
}
