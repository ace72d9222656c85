/*
 * Manages users: removes them after a confirmation, saves edits with an optional new password,
 * adds new users through a form bound to NewUser, and marks or unmarks the user who is signed in
 * automatically. Each change goes straight to UserService or XactConfigService, and the popups
 * that host the forms are closed afterwards.
 */
using AppView;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Xact.Controls;
using Xact.Models;
using Xact.Properties.StaticText;
using Xact.Services;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for UserListView.xaml
    /// </summary>
    public partial class UserListView : UserControl, IXactMasterView
    {
        public User NewUser
        {
            get { return (User)GetValue(NewUserProperty); }
            set { SetValue(NewUserProperty, value); }
        }
        public static readonly DependencyProperty NewUserProperty =
            DependencyProperty.Register("NewUser", typeof(User), typeof(UserListView), new PropertyMetadata());

        public UserListView()
        {
            // Created before InitializeComponent so the new-user form has an object to bind to
            // from the start.
            NewUser = new User();
            InitializeComponent();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            XactMessageBoxResults result = XactMessageBox.Show(
                StaticText.UserListViewXamlOperationCannotBeUndone,
                XactMessageBoxTypes.WARNING, XactMessageBoxButtons.YESNO);
            if (XactMessageBoxResults.YES == result)
            {
                ServiceFactory.UserService.Delete((sender as System.Windows.Controls.Button).DataContext as User);
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            User user = (sender as System.Windows.Controls.Button).DataContext as User;
            ServiceFactory.UserService.Save(user);
            // The save button's Tag holds the row's PasswordBox, and that box's Tag in turn holds
            // the popup to close.
            PasswordBox passwordBox = (sender as System.Windows.Controls.Button).Tag as PasswordBox;
            // An empty box leaves the stored password as it is; a new one is set and the box is
            // emptied.
            if (passwordBox.Password.Length != 0)
            {
                ServiceFactory.UserService.SetPassword(user, passwordBox.Password);
                passwordBox.Password = "";
            }
            Popup popup = passwordBox.Tag as Popup;
            popup.IsOpen = false;
        }

        private void NewUserSaveButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceFactory.UserService.Save((sender as System.Windows.Controls.Button).DataContext as User);
            // Unlike editing, the password is always set here, even when the box is empty.
            ServiceFactory.UserService.SetPassword((sender as System.Windows.Controls.Button).DataContext as User, NewUserPasswordBox.Password);
            NewUserPasswordBox.Password = "";
            // A fresh User gives the next use of the form blank fields.
            NewUser = new User();
            Popup popup = (sender as System.Windows.Controls.Button).Tag as Popup;
            popup.IsOpen = false;
        }

        private void MarkUserButton_Click(object sender, RoutedEventArgs e)
        {
            User user = (sender as System.Windows.Controls.Button).DataContext as User;
            // Clicking the marked user again clears the mark; at most one user is marked, since
            // the config holds a single user.
            if (ServiceFactory.XactConfigService.ActiveConfig.AutoSignInUser == user)
            {
                ServiceFactory.XactConfigService.ActiveConfig.AutoSignInUser = null;
            }
            else
            {
                ServiceFactory.XactConfigService.ActiveConfig.AutoSignInUser = user;
            }
            // The config is saved at once, so the choice lasts beyond this session.
            ServiceFactory.XactConfigService.Save(ServiceFactory.XactConfigService.ActiveConfig);
        }
    }
}
