/*
 * Navigation and image-preview handlers for the diagnostic table view model. ADDMenus and
 * ODAddMenus each look up a menu entry by name in the main window view model and mark it as the
 * selected menu. They then scan the main window's tab list by header: a missing tab is appended
 * with a Frame pointing at the menu's relative URL, and in either case the tab's index is selected
 * before the target page is initialised with the current PECode. ODAddMenus picks its target menu
 * from the registered check type. PreviewMouseLeftAsync opens a centred picture window for the
 * current summary item when its picture status is "1".
 */
using DevExpress.Mvvm.DataAnnotations;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Menu;
using VELRINIX.PEIS.PEClient.View.PEAdministration;
using VELRINIX.PEIS.WebFramework.Enums;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Frame = System.Windows.Controls.Frame;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 诊断表
    /// </summary>  
    public partial class DiagnosticTableViewModel : BaseViewModel
    {
        #region 方法

        /// <summary>
        /// 强化URl
        /// </summary>
        /// <param name="pecode"></param>
        internal async void ADDMenus(string pecode)
        {
            // The pecode argument is not read; both this guard and the Init call below use the
            // PECode property.
            if (PECode != null)
            {
                MainWindowViewModel MainWindowViewModel = ViewModelLocator.Resolve<MainWindowViewModel>();
                GeneralInspectionViewModel vm = ViewModelLocator.Resolve<GeneralInspectionViewModel>();
                GeneralInspectionView im = new GeneralInspectionView();
                try
                {
                    // The menu name, the selected menu and the tab header are the same literal, so
                    // the header search below finds a tab opened by an earlier call.
                    SysMenuModel sysMenu = MainWindowViewModel.Menus.FirstOrDefault(q => q.MenuName == "总检诊台");
                    MainWindowViewModel.selectMenus= "总检诊台";
                    string tabHeaderName = "总检诊台";

                    if (MainWindowViewModel.TabList != null || MainWindowViewModel.TabList.Count > 0)
                    {
                        bool IsAdd = true;
                        int i = 0;
                        // After the loop, i is the index of the tab whose header matches, or
                        // TabList.Count when no header matches.
                        for (; i < MainWindowViewModel.TabList.Count; i++)
                        {
                            if (string.Equals(MainWindowViewModel.TabList[i].Header, tabHeaderName))
                            {
                                IsAdd = false;
                                break;
                            }
                        }
                        if (IsAdd)
                        {
                            Frame url = new Frame();
                            url.Source = new Uri(sysMenu.MenuUrl, UriKind.Relative);
                            MainWindowViewModel.TabList.Add(new TabControlModel()
                            {
                                Header = tabHeaderName,
                                Content = url
                            });
                        }
                        else
                        {
                            MainWindowViewModel.TabSelectedIndex = i;
                        }
                        // This covers both branches: with three existing tabs and no match, i is
                        // 3, which is the index of the tab just appended, so the new tab becomes
                        // selected.
                        MainWindowViewModel.TabSelectedIndex = i;

                        // Init receives PECode on the GeneralInspectionView instance created
                        // above, not on a view read from the tab list.
                        im.Init(PECode);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the lookup, the tab creation or Init ends in this warning
                    // box.
                    DevExpress.Xpf.Core.DXMessageBox.Show("打开超时", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

        }
        /// <summary>
        /// 职业病跳转到职业病
        /// </summary>
        public async void ODAddMenus()
        {
            // Exceptions anywhere in this method are caught and discarded without any message.
            try
            {
                if (!string.IsNullOrEmpty(PECode))
                {
                    MainWindowViewModel MainWindowViewModel = ViewModelLocator.Resolve<MainWindowViewModel>();
                    SysMenuModel sysMenu = new SysMenuModel();
                    string tabHeaderName = "";

                    // An occupational disease check type routes to the 体检登记 menu; every other
                    // check type routes to 职业病登记.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == CheckTypeEnum.职业病体检.EnumValueToString())
                    {

                        #region  跳转到体检登记

                        sysMenu = MainWindowViewModel.Menus.FirstOrDefault(q => q.MenuName == "体检登记");
                        MainWindowViewModel.selectMenus= "体检登记";
                        tabHeaderName = "体检登记";

                        #endregion
                    }
                    else
                    {
                        #region  跳转到职业病登记

                        sysMenu = MainWindowViewModel.Menus.FirstOrDefault(q => q.MenuName == "职业病登记");
                        MainWindowViewModel.selectMenus= "职业病登记";
                        tabHeaderName = "职业病登记";

                        #endregion
                    }


                    if (MainWindowViewModel.TabList != null || MainWindowViewModel.TabList.Count > 0)
                    {
                        bool IsAdd = true;
                        int i = 0;
                        // As in ADDMenus, i ends at the matching tab's index or at the old count,
                        // which becomes the new tab's index after the Add.
                        for (; i < MainWindowViewModel.TabList.Count; i++)
                        {
                            if (string.Equals(MainWindowViewModel.TabList[i].Header, tabHeaderName))
                            {
                                IsAdd = false;
                                break;
                            }
                        }
                        if (IsAdd)
                        {
                            Frame url = new Frame();
                            url.Source = new Uri(sysMenu.MenuUrl, UriKind.Relative);
                            MainWindowViewModel.TabList.Add(new TabControlModel()
                            {
                                Header = tabHeaderName,
                                Content = url
                            });
                        }
                        else
                        {
                            MainWindowViewModel.TabSelectedIndex = i;
                        }
                        MainWindowViewModel.TabSelectedIndex = i;

                        // The same check-type test decides which list view model receives PECode,
                        // so it matches the tab opened above.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == CheckTypeEnum.职业病体检.EnumValueToString())
                        {
                            CategoryInformationListView CategoryInformation = new CategoryInformationListView();
                            // Initialisation runs on the view model obtained from
                            // ViewModelLocator, not on the DataContext of the view created on the
                            // line above.
                            CategoryInformationListViewModel CategoryInformationViewModel = ViewModelLocator.Resolve<CategoryInformationListViewModel>();
                            CategoryInformationViewModel.InitOccupationalDiseaseSearchDtoAsync(PECode);
                        }
                        else
                        {
                            // Here the view model is taken from the new view's DataContext and
                            // cast to ODInformationListViewModel before it is given PECode.
                            ODInformationListView ODInformationListView1 = new ODInformationListView();

                            (ODInformationListView1.DataContext as ODInformationListViewModel).InitOccupationalDiseaseSearchDtoAsync(PECode);
                        }

                    }
                }
            }
            catch (Exception)
            { }
        }
        #endregion



        /// <summary>
        /// 超声图像
        /// </summary>
        /// <param name="items"></param>
        async void PreviewMouseLeftAsync(object items = null)
        {
            // Exceptions are swallowed, so a failure leaves no window open and shows no message.
            try
            {
                // The window opens only when PictureStatus equals the string "1"; otherwise the
                // click does nothing.
                if (MedicalSummary.PictureStatus == "1")
                {
                    Physicalexaminationinspection Physicalexaminationinspection1 = new Physicalexaminationinspection();
                    PhysicalexaminationinspectionModel PhysicalexaminationinspectionViewModel = ViewModelLocator.Resolve<PhysicalexaminationinspectionModel>();
                    // Pictures are requested for PECode and the summary's CombinationNumber before
                    // the window is shown; the items parameter is not used.
                    PhysicalexaminationinspectionViewModel.GetPictures(PECode, MedicalSummary.CombinationNumber);
                    Physicalexaminationinspection1.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Physicalexaminationinspection1.Show();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
