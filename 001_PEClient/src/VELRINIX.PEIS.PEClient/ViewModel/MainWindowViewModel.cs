/*
 * Backs the main window: it loads the client menu list once at construction, then serves top-level
 * menus and menus looked up by name from that list. It also holds the open tabs, the
 * wait-indicator and mask state, and a clock string that a one-second timer refreshes. The close
 * and sign-out commands ask for confirmation before they close the window. The timer's life
 * follows the window: the constructor starts it, OnWindowClosed stops it and sets it to null, and
 * GetTopMenus starts a new one when it finds it null, so the same instance can serve a later main
 * window.
 */
using AutoMapper;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.WindowsUI;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.PEClient.Model.Menu;
using VELRINIX.PEIS.PEClient.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    [POCOViewModel]
    public class MainWindowViewModel: BaseViewModel
    {
        #region 字段
        private readonly SysMenuClientServices _menuService;
        /// <summary>
        /// Null between OnWindowClosed and the next GetTopMenus call; GetTopMenus treats null as
        /// the signal to create and start a new timer.
        /// </summary>
        private Timer Timer { get; set; }
        private readonly NLog.ILogger log = NLog.LogManager.GetLogger("LoginViewModel");
        /// <summary>
        /// tab集合
        /// </summary>
        private ObservableCollection<TabControlModel> _tapList = new ObservableCollection<TabControlModel>();

        /// <summary>
        /// 一级菜单
        /// </summary>
        private List<SysMenuModel> _topMenus = new List<SysMenuModel>();
        /// <summary>
        /// 二级菜单
        /// </summary>
        private SysMenuModel _leftMenus = new SysMenuModel();
        /// <summary>
        /// 菜单集合
        /// </summary>
        private List<SysMenuModel> _menus = new List<SysMenuModel>();
        /// <summary>
        /// 选中菜单
        /// </summary>
        private string _selectMenus = "";
        /// <summary>
        /// 当前操作人
        /// </summary>
        private string _user = "";
        /// <summary>
        /// 当前时间
        /// </summary>
        private string _time = "时间加载失败";
        #endregion
        #region 构造方法
        /// <summary>
        /// 主画面构造方法，初始化加载数据
        /// </summary>
        /// <param name="menuService"></param>
        public MainWindowViewModel(
            SysMenuClientServices menuService
            )
        {
            _menuService = menuService;
            // Init reads _menuService, so the assignment above must come before this call.
            Init();
            // Sets the clock once right away so the view does not keep showing the initial failure
            // text until the first tick, one second later.
            Time = DateTime.Now.AddSeconds(0.547).ToString();
            //计时器
            Timer = new Timer(1000);
            // A System.Timers.Timer raises Elapsed repeatedly, once per 1000 ms interval, until it
            // is stopped.
            Timer.Elapsed += _timer_Elapsed;
            Timer.Start();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            MaskVisibility = Visibility.Collapsed;
            User = LoginUserInstanceModel.UserName;
            // The list is sorted by Sort ascending, so TopMenus and the GetLeftMenus lookup see
            // menus in that order. If two menus share a name, GetLeftMenus returns the one with
            // the lower Sort.
            var sysMenuDTOs = _menuService.GetMenus().OrderBy(q => q.Sort).ToList();
            foreach (var q in sysMenuDTOs)
            {
                // Only these five fields are copied from each DTO; any other DTO data is not kept
                // in Menus.
                SysMenuModel menuModel = new SysMenuModel
                {
                    MenuName = q.MenuName,
                    MenuUrl = q.MenuUrl,
                    ParentId = q.ParentId,
                    Id = q.Id,
                    MenuType = q.MenuType
                };
                // Appends to Menus without clearing it first; Init is called only from the
                // constructor, so each instance fills the list once.
                Menus.Add(menuModel);
            }
        }
        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on every tick and replaces the bound clock text with the current time.
            Time = DateTime.Now.AddSeconds(0.547).ToString();
        }
        #endregion

        #region 画面控制方法
        /// <summary>
        /// 是否显示等待指示灯
        /// </summary>
        private bool _isWaitIndicatorVisible;
        /// <summary>
        /// 等待指示文字
        /// </summary>
        private string _waitIndicatorText;
        /// <summary>
        /// 遮罩是否显示
        /// </summary>
        private Visibility _maskVisibility;

        /// <summary>
        /// 显示或隐藏加载指示灯
        /// </summary>
        /// <param name="isWaitIndicatorVisible">加载指示灯是否显示</param>
        /// <param name="waitIndicatorText">指示文字</param>
        public void WaitIndicator(bool isWaitIndicatorVisible, string waitIndicatorText)
        {
            IsWaitIndicatorVisible = isWaitIndicatorVisible;
            WaitIndicatorText = waitIndicatorText;

            // The mask follows the indicator: showing the indicator shows the mask, and hiding it
            // collapses the mask.
            if (isWaitIndicatorVisible)
            {
                MaskVisibility = Visibility.Visible;
            }
            else
            {
                MaskVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 关闭画面命令
        /// </summary>
        private DelegateCommand _closeWindowCommand;
        /// <summary>
        /// Each read of this property builds a new command. Window must be a MainWindow, otherwise
        /// the cast throws when the user confirms.
        /// </summary>
        public DelegateCommand CloseWindowCommand
        {
            get
            {
                return _closeWindowCommand = new DelegateCommand(() =>
                {
                    // Nothing happens unless the user answers Yes.
                    var result = WinUIMessageBox.Show("是否要关闭系统", "关闭", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.None, MessageBoxOptions.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        ((MainWindow)Window).IsLogout = true;//已确认，关闭时不再询问
                        Window.Close();
                    }
                });
            }
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        private DelegateCommand _signOutCommand;
        public DelegateCommand SignOutCommand
        {
            get
            {
                return _signOutCommand = new DelegateCommand(() =>
                {
                    var result = WinUIMessageBox.Show("是否要关闭系统", "关闭", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.None, MessageBoxOptions.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        ((MainWindow)Window).IsLogout = true;//已确认，关闭时不再询问
                        // Opens a new login view before closing, so signing out leads back to
                        // login, whereas CloseWindowCommand only closes the window.
                        new LoginView().Show();
                        Window.Close();
                    }
                });
            }
        }
        /// <summary>
        /// Init sets this to Collapsed, so no mask shows until WaitIndicator is called with true.
        /// </summary>
        public Visibility MaskVisibility { get => _maskVisibility; set { _maskVisibility = value; RaisePropertyChanged("MaskVisibility"); } }
        public bool IsWaitIndicatorVisible { get => _isWaitIndicatorVisible; set { _isWaitIndicatorVisible = value; RaisePropertyChanged("IsWaitIndicatorVisible"); } }
        public string WaitIndicatorText { get => _waitIndicatorText; set { _waitIndicatorText = value; RaisePropertyChanged("WaitIndicatorText"); } }
        /// <summary>
        /// tab列表
        /// </summary>
        public virtual ObservableCollection<TabControlModel> TabList
        {
            get { return _tapList; }
            set { _tapList = value; RaisePropertyChanged("TabList"); }
        }

        /// <summary>
        /// 选中tab索引
        /// </summary>
        private int _tabSelectedIndex;
        public virtual int TabSelectedIndex
        {
            get { return _tabSelectedIndex; }
            set { _tabSelectedIndex = value; RaisePropertyChanged("TabSelectedIndex"); }
        }
        /// <summary>
        /// 上方一级菜单
        /// </summary>
        public virtual List<SysMenuModel> TopMenus
        {
            get { return _topMenus; }
            set { _topMenus = value; RaisePropertyChanged("TopMenus"); }
        }

        //left菜单
        public virtual SysMenuModel LeftMenus
        {
            get { return _leftMenus; }
            set { _leftMenus = value; RaisePropertyChanged("LeftMenus"); }
        }

        //Menus菜单
        public virtual List<SysMenuModel> Menus
        {
            get { return _menus; }
            set { _menus = value; RaisePropertyChanged("Menus"); }
        }
        //选中菜单
        public virtual string selectMenus
        {
            get { return _selectMenus; }
            set { _selectMenus = value; RaisePropertyChanged("selectMenus"); }
        }

        public virtual string User
        {
            get => _user;
            set { _user = value; RaisePropertyChanged("User"); }
        }
        public virtual string Time
        {
            get { return _time; }
            set { _time = value; RaisePropertyChanged("Time"); }
        }
        /// <summary>
        /// 关闭tab表
        /// </summary>
        public RelayCommand<TabControlModel> CloseCommand => new Lazy<RelayCommand<TabControlModel>>(() => new RelayCommand<TabControlModel>(Closing)).Value;

        /// <summary>
        /// Removes the given tab model; if it is not in TabList, Remove does nothing. It then
        /// forces a full collection, waits for finalizers and collects again, so objects from the
        /// closed tab can be reclaimed. Any exception thrown here is swallowed.
        /// </summary>
        private void Closing(TabControlModel args)
        {
            try
            {
                TabList.Remove(args);
                GC.Collect();                                                                                                                                                                                                                                                                                                                                                                                                                                                                            //进行标记和清理  
                GC.WaitForPendingFinalizers();          //暂停所有线程，等待终结器清理干净代码中标记出来的需要清除的对象  
                GC.Collect();                      //在终结器完成终结后，清理它们。  
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// /获取本地一级菜单
        /// </summary>
        public void GetTopMenus()
        {
            // Reads the user name again because this instance can outlive one login and serve the
            // next user.
            User = LoginUserInstanceModel.UserName;
            // A top menu needs MenuType "clientmenu" and ParentId equal to the empty string. A
            // menu whose ParentId is null is not matched.
            TopMenus = Menus.Where(q => q.MenuType == "clientmenu" && q.ParentId == "").ToList();
            //重新登录后的新主窗口：上一窗口关闭时停止的计时器重新开始
            if (Timer == null)
            {
                Timer = new Timer(1000);
                Timer.Elapsed += _timer_Elapsed;
                Timer.Start();
            }
        }
        /// <summary>
        /// 获取本地二级三级菜单根据名称
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public SysMenuModel GetLeftMenus(string Name)
        {
            // Exact, case-sensitive name match. With no match, LeftMenus becomes null and null is
            // returned.
            LeftMenus = Menus.Where(q => q.MenuName == Name).FirstOrDefault();
            return LeftMenus;
        }
        /// <summary>
        /// 窗体关闭时
        /// </summary>
        public override void OnWindowClosed()
        {
            base.OnWindowClosed();
            // Timer is already null if the window closes a second time before GetTopMenus has
            // started a new timer.
            if (Timer != null)
            {
                // Unsubscribes before stopping and disposing, so no further tick updates Time
                // after the window has gone.
                Timer.Elapsed -= _timer_Elapsed;
                Timer.Stop();
                Timer.Dispose();
            }
            //本视图模型为共享实例，重新登录后由新的主窗口显示：tab同退出登录一样清空
            Timer = null;
            // Assigns a new collection instead of clearing the old one; the setter raises TabList
            // so bindings pick up the empty list.
            TabList = new ObservableCollection<TabControlModel>();
        }
        /// <summary>
        /// Runs the same forced collection sequence as Closing, but only when a tab index is
        /// selected (-1 means none). It removes no tab itself.
        /// </summary>
        private void CloseTab()
        {
            if (TabSelectedIndex >= 0)
            {
                GC.Collect();                                                                                                                                                                                                                                                                                                                                                                                                                                                                            //进行标记和清理  
                GC.WaitForPendingFinalizers();          //暂停所有线程，等待终结器清理干净代码中标记出来的需要清除的对象  
                GC.Collect();                      //在终结器完成终结后，清理它们。  
            }
        }
        #endregion
    }
}
