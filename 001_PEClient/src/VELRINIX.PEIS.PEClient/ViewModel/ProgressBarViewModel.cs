/*
 * Drives a progress window: Init attaches the window, and each ProgressBar call updates the title
 * and a percentage rounded to one decimal place. Once that percentage reaches 100, it closes the
 * window on the window's own thread.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Printing;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.Menu;
using Microsoft.Win32;
using NLog;
using System;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    public class ProgressBarViewModel : BaseViewModel
    {
        private string _title;
        private double _progressSpeed ;
        private Window _window;
        internal void Init(Window window)
        {
            Window = window;
        }
        public ProgressBarViewModel()
        {
            Title = "初始化中";
            ProgressSpeed = 0;
        }
        public void ProgressBar(string title,int total,int completed)
        {
            Title = title;
            // Example: completed 2 of total 3 gives 66.666… rounded to 66.7. With total 0 the
            // division gives NaN or infinity, never 100, so the window stays open.
            ProgressSpeed = Math.Round(completed / (double)total * 100, 1);
            if (ProgressSpeed == 100)
            {
                // Invoke runs Close on the window's dispatcher thread, so callers on other threads
                // can report progress. Init must have been called first, or Window is null here.
                Window.Dispatcher.Invoke(() =>
                {
                    Window.Close();
                });
            }
        }
        public virtual string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }
        public virtual double ProgressSpeed
        {
            get { return _progressSpeed; }
            set { _progressSpeed = value; RaisePropertyChanged("ProgressSpeed"); }
        }
        public virtual Window Window
        {
            get { return _window; }
            set { _window = value; RaisePropertyChanged("Window"); }
        }
    }
}
