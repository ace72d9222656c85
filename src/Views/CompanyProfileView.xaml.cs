/*
 * Shows and edits the company profile held by the profile service. The view binds to that profile,
 * the save button hands the bound profile back to the service, and the logo button replaces the
 * profile's logo with a picture the user picks.
 */
using Xact.Models;
using Xact.Properties.StaticText;
using Xact.Services;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Xact.Views
{
    /// <summary>
    /// Interaction logic for CompanyProfileView.xaml
    /// </summary>
    public partial class CompanyProfileView : System.Windows.Controls.UserControl, AppView.IXactMasterView
    {
        public CompanyProfileView()
        {
            // DataContext is set before InitializeComponent, so bindings created while the XAML
            // loads already see the profile.
            DataContext = ServiceFactory.CompanyProfileService.Profile;
            InitializeComponent();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            ServiceFactory.CompanyProfileService.Save((sender as Button).DataContext as CompanyProfile);
        }

        private void LogoButton_Click(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog()
            {
                Filter = StaticText.CompanyProfileViewXamlPictureFiles ?? "",
                FilterIndex = 6,
                RestoreDirectory = true
            };
            // A cancelled dialog leaves the logo unchanged. This handler only sets the Logo
            // property and does not call the service.
            if (fileDialog.ShowDialog()!.Value)
            {
                ((sender as Button).DataContext as CompanyProfile)!.Logo = new BitmapImage(new(fileDialog.FileName));
            }
        }
    }
}
