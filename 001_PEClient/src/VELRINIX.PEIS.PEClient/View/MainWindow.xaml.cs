/*
 * Main shell window. It turns MainWindowViewModel.Menus into a WPF menu tree, and clicking a leaf
 * item opens that item's page in a tab or switches to the tab already showing it. The view model
 * must already be the DataContext when the constructor runs, since SetMenus reads it right after
 * InitializeComponent. Closing asks for confirmation unless a logout is in progress, and logout
 * reopens LoginView before this window closes.
 */
using VELRINIX.PEIS.PEClient.Model.Menu;
using VELRINIX.PEIS.PEClient.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace VELRINIX.PEIS.PEClient.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Logout sets this just before Close so that Window_Closing skips its confirmation prompt.
        /// </summary>
        internal bool IsLogout = false;
        public List<System.Windows.Controls.MenuItem> menuItems = new List<System.Windows.Controls.MenuItem>();
        public MainWindow()
        {
            InitializeComponent();
            WindowState = WindowState.Maximized;
            // SetMenus runs before GetTopMenus, so the tree reflects Menus as it stood at that
            // point.
            SetMenus();
            var originUserViewModel = this.DataContext as MainWindowViewModel;
            if (originUserViewModel != null)
            {
                originUserViewModel.GetTopMenus();
            }
            foreach (var item in menuItems)
            {
                MenuOptionGroup.Items.Add(item);
            }
        }

        private void SetMenus()
        {
            // Top-level entries have MenuType "clientmenu" and an empty ParentId; a null ParentId
            // does not match.
            var MC = (this.DataContext as MainWindowViewModel).Menus.Where(t=>t.MenuType== "clientmenu" && t.ParentId=="").ToList();
            foreach (var item in MC)
            {
                System.Windows.Controls.MenuItem menuItemData = new System.Windows.Controls.MenuItem();
                menuItemData.Header = item.MenuName;
                // Name holds the menu name because MenuItems_Click later looks the entry up by
                // menuItem.Name.
                menuItemData.Name = item.MenuName;
                menuItemData = SetMenuItems(menuItemData,item.Id);
                menuItems.Add(menuItemData);
            }
        }

        /// <summary>
        /// Attaches every menu whose ParentId equals PatId, recursing depth first, and gives the
        /// Click handler only to items with no children. E.g. with A (Id 1) on top and B and C both
        /// having ParentId 1, B and C hang under A and are clickable. Top-level items are never
        /// clickable, since this method is only called for their children.
        /// </summary>
        System.Windows.Controls.MenuItem SetMenuItems(System.Windows.Controls.MenuItem menuItem,string PatId)
        {
            var model = this.DataContext as MainWindowViewModel;
            var menuData = model.Menus.Where(t => t.ParentId == PatId).ToList();
            foreach (var item in menuData)
            {
                System.Windows.Controls.MenuItem newItem = new System.Windows.Controls.MenuItem();
                newItem.Header = item.MenuName;
                newItem.Name = item.MenuName;
                menuItem.Items.Add(newItem);
                if (!model.Menus.Where(t => t.ParentId == item.Id).ToList().Any())
                {
                    newItem.Click += MenuItems_Click;
                }
                SetMenuItems(newItem, item.Id);
            }
            return menuItem;
        }

        private void MenuItems_Click(object sender,RoutedEventArgs e)
        {
            var model = this.DataContext as MainWindowViewModel;
            // TabList is created lazily on the first click.
            if (model.TabList == null) //创建模板
                model.TabList = new System.Collections.ObjectModel.ObservableCollection<TabControlModel>();

            var menuItem = sender as System.Windows.Controls.MenuItem; //根据下面获取url和父级Id
            SysMenuModel menu = new SysMenuModel();
            // A null lookup result opens nothing.
            menu = model.GetLeftMenus(menuItem.Name);
            if (menu != null)
            { 
                this.GenerateTabPage(menu.MenuName, menu.MenuUrl);
            }
        }

        /// <summary>
        /// 生成Tab控件
        /// </summary>
        /// <param name="menuName"></param>
        /// <param name="url"></param>
        public void GenerateTabPage(string menuName, string url)
        {
            // Tabs are matched by Header. If one already has this menu name, it is selected;
            // otherwise a Frame navigating to the relative url is added and selected. E.g. with
            // tabs ["Home", "Config"], opening "Config" selects index 1 and adds nothing.
            var model = this.DataContext as MainWindowViewModel;
            model.selectMenus = menuName;
            var tabName = menuName;
            var FrameIsCreated = true;
            int i = 0;
            for (; i < model.TabList?.Count; i++) //验证页面是否被创建过
            {
                if (string.Equals(model.TabList[i].Header, tabName))
                {
                    FrameIsCreated = false;
                    break;
                }
            }
            if (FrameIsCreated)
            {
                System.Windows.Controls.Frame frame = new System.Windows.Controls.Frame();
                frame.Source = new Uri(url, UriKind.Relative);
                model.TabList.Add(new TabControlModel
                {
                    Header = tabName,
                    Content = frame
                });
                model.TabSelectedIndex = model.TabList.Count - 1;//选中新添加的选项卡
            }
            else
            {
                model.TabSelectedIndex = FrameIsCreated ? model.TabList.Count - 1 : i;//选中新添加的选项卡或切换回已创建的首页
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Prompts only when the close is not part of a logout: No cancels the close and Yes
            // lets it proceed.
            if (!IsLogout)
            {
                if (DevExpress.Xpf.WindowsUI.WinUIMessageBox.Show("是否要关闭系统", "关闭", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    e.Cancel = false;
                    return;
                }
                e.Cancel = true;
            }
        }
        /// <summary>
        /// 退出登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Logout(object sender, RoutedEventArgs e)
        {
            // On Yes the login window is shown before this one closes, IsLogout suppresses the
            // closing prompt, and TabList is replaced with an empty collection afterwards.
            if (DevExpress.Xpf.WindowsUI.WinUIMessageBox.Show("是否要退出登录", "退出登录", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                var model = this.DataContext as MainWindowViewModel;
                IsLogout = true;
                var LoginWindow = new LoginView();
                LoginWindow.Show();
                this.Close();
                model.TabList = new System.Collections.ObjectModel.ObservableCollection<TabControlModel>();
                return;
            }
            // Answering No leaves IsLogout false, so a later close still prompts.
            IsLogout = false;
        }
    }
}
