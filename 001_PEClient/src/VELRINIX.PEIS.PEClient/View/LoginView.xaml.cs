/*
 * Login window code-behind. It takes a LoginViewModel from the IoC container and subscribes to
 * messages that move focus between the user-name and password fields or open MainWindow. On Loaded
 * it waits in the background for ViewModelLocator to finish initializing, then swaps in the
 * locator's view model. Other handlers swap button images on hover, drag the window, minimize it
 * or shut down the app, and turn Enter in a text box into a move to the next control.
 */
using VELRINIX.PEIS.PEClient.ViewModel;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Ioc;
using DevExpress.Mvvm;
using NLog;

namespace VELRINIX.PEIS.PEClient.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : System.Windows.Window
    {
        private ILogger _log = LogManager.GetLogger("LoginView");
        public LoginView()
        {
            InitializeComponent();

            ViewModelLocator.Initialization();
            DataContext = DataContext as LoginViewModel;
            // The container's view model is the first DataContext; BloodLoginWindow_Loaded may
            // later replace it with ViewModelLocator.LoginViewModel.
            DataContext = SimpleIoc.Default.GetInstance<LoginViewModel>();
            // Only the token matters in these subscriptions; the string payload is ignored.
            Messenger.Default.Register<string>(this, "TextPasswordFocus", message =>
            {
                TextPassword.Focus();
            });
            Messenger.Default.Register<string>(this, "TextUserNameFocus", message =>
            {
                TextUserName.Focus();
            });
            // MainWindow is created through the UI dispatcher, so this works whichever thread
            // sends "LoginIn". Dispatcher.Invoke rethrows failures, and the catch shows them in a
            // message box. The new window becomes Application.Current.MainWindow, and this login
            // window is not closed here.
            Messenger.Default.Register<string>(this, "LoginIn", message =>
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MainWindow mw = new MainWindow();
                        Application.Current.MainWindow = mw;
                        mw.Show();
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            });
            Loaded += BloodLoginWindow_Loaded;
            // Dropping every subscription of this window on Unloaded keeps the messenger from
            // invoking handlers on a window that is gone.
            Unloaded += (s, e) => Messenger.Default.Unregister(this);
        }

        void BloodLoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Polls every 300 ms on a pool thread with no timeout, then sets DataContext through
            // the Dispatcher because the pool thread cannot touch WPF objects.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (!ViewModelLocator.IsInitialization)
                    System.Threading.Thread.Sleep(300);
                this.Dispatcher.Invoke(() =>
                {
                    var vm = ViewModelLocator.LoginViewModel;
                    this.DataContext = vm;
                });
            });
        }

        void Notification(string _notification_content)
        {
            _BaseNotification(_notification_content, false, false);
        }

        void _BaseNotification(string _notification_content, bool _modal, bool isPinned)
        {
        }

        void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pbPassword = (PasswordBox)sender;
            // Start and length are both Password.Length + 1, e.g. Select(5, 5) after a 4-character
            // password.
            SetPasswordBoxSelection(pbPassword, pbPassword.Password.Length + 1, pbPassword.Password.Length + 1);
        }

        private static void SetPasswordBoxSelection(PasswordBox passwordBox, int start, int length)
        {
            // PasswordBox offers no public Select, so the non-public instance method is invoked
            // through reflection.
            passwordBox.GetType().GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(passwordBox, new object[] { start, length });
        }

        private void MinWinBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void CloseWinBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
            // Shutdown ends the whole application, not just this window.
            System.Windows.Application.Current.Shutdown();
        }

        private void MinWinBtn_MouseEnter(object sender, MouseEventArgs e)
        {
             // Images are loaded from an Images folder under Environment.CurrentDirectory, so they
             // depend on the working directory rather than the executable's folder; the three
             // handlers below do the same.
             string pngPath = Environment.CurrentDirectory + "/Images/btn_mini_highlight.png";
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(pngPath, UriKind.RelativeOrAbsolute));
        }

        private void MinWinBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            string pngPath = Environment.CurrentDirectory + "/Images/btn_mini_normal.png";
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(pngPath, UriKind.RelativeOrAbsolute));
        }

        private void CloseWinBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            string pngPath = Environment.CurrentDirectory + "/Images/btn_close_highlight.png";
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(pngPath, UriKind.RelativeOrAbsolute));
        }

        private void CloseWinBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            string pngPath = Environment.CurrentDirectory + "/Images/btn_close_disable.png";
            (sender as System.Windows.Controls.Image).Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(pngPath, UriKind.RelativeOrAbsolute));
        }

        private void registerBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as System.Windows.Controls.TextBlock).Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Blue);
        }
        private void registerBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as System.Windows.Controls.TextBlock).Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        private void LoginWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void LoginWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses the first empty field, user name before password; if both are filled, focus
            // stays where it is. Init then receives the sender cast to Window.
            if (string.IsNullOrEmpty(TextUserName.Text))
            {
                TextUserName.Focus();
            }
            else if (string.IsNullOrEmpty(TextPassword.Text))
            {
                TextPassword.Focus();
            }
            var win = sender as Window;
            ViewModelLocator.Resolve<LoginViewModel>().Init(win);
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var src = (e.OriginalSource as TextBox);
            // Enter is marked handled so it goes no further, and focus moves to the next control
            // in tab order; other keys pass through.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                src.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private LoginViewModel GetContext()
        {
            return this.DataContext as LoginViewModel;
        }
    }
}
