/*
 * Starts an external barcode-printing client for the current registration, passing a
 * semicolon-separated argument string with the record's PE code and the logged-in user's name and
 * code. One shared process field is reused, so a new launch happens only when none exists or the
 * previous one has exited.
 */
using GalaSoft.MvvmLight;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System;
using System.Diagnostics;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel : ViewModelBase
    {
        public async void KillLisProcess()
        {
            // Any exception, such as a missing executable, is caught and ignored.
            try
            {
                if (process == null)
                {
                    process = new Process();
                    process.StartInfo.FileName = @"C:\Program Files\LisClient\AutoUpdate.exe";

                    process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                    process.Start();
                }
                else
                {
                    // A still-running process is left alone, so its arguments keep the earlier PE
                    // code.
                    if (process.HasExited == true)
                    {
                        process.StartInfo.CreateNoWindow = true;
                        // Arguments are rebuilt before the restart, so the current registration's
                        // PE code is passed.
                        process.StartInfo.Arguments = "Bar;TJ;" + RegisterInfoRecordDto.MedicalRegisterDto.PECode + ";" + LoginUserInstanceModel.UserName + ";" + LoginUserInstanceModel.UserCode + ";";
                        process.Start();
                    }
                }
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            }
            catch (Exception)
            {

            }
        }
    }
}
