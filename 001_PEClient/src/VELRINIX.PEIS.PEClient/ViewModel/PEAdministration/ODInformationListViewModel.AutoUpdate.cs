/*
 * Launches an external update program for the current exam record and user, and keeps one process
 * object across calls. The first call creates and starts the process, a later call restarts it
 * once it has exited, and a call made while it is still running does nothing. The single argument
 * joins values with semicolons: for PECode "P1", user name "u" and user code "c" it reads
 * "Bar;TJ;P1;u;c;". Any launch failure is swallowed.
 */
using System;
using System.Diagnostics;
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.PEClient.Model.Dict;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;

/// <summary>
/// 体检人员信息数据
/// </summary>
public partial class ODInformationListViewModel : ViewModelBase
{
    /// <summary>更新客户端</summary>
    private async void StartAutoUpdate()
    {
        try
        {
            if (process is null)
            {
                process = new Process();
                process.StartInfo.FileName = "C:\\Program Files\\LisClient\\AutoUpdate.exe";
                process.StartInfo.ArgumentList.Clear();
                process.StartInfo.ArgumentList.Add(
                    @"Bar;" + "TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" +
                    LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";");
                process.Start();
            }
            else if (process.HasExited)
            {
                process.StartInfo.CreateNoWindow = true;
                // Clearing stops arguments from piling up, since a restart would otherwise pass
                // both the old and the new string.
                process.StartInfo.ArgumentList.Clear();
                process.StartInfo.ArgumentList.Add(
                    @"Bar;" + "TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" +
                    LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";");
                process.Start();
            }

            // StartInfo is read when Start runs, so this setting applies only from the next
            // restart on.
            process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
        }
        catch (Exception)
        {
        }
    }
}
