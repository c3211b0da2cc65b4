/*
 * Copies the PasswordBox text into FieldPassword on the MainViewModel data context each time the
 * password changes. Nothing is copied while DataContext is null.
 */
using System.Windows;
using System.Windows.Controls;
using BRIDATEC.MVVM.ViewModels;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для LoginView.xaml
/// </summary>
public partial class LoginView : UserControl
{
    public LoginView()
    {
        InitializeComponent();
    }

    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext != null)
            ((MainViewModel)DataContext).FieldPassword = ((PasswordBox)sender).Password;
    }
}
