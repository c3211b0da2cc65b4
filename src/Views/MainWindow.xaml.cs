using System.Windows;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    /// <summary>
    /// The window has no code-behind logic beyond loading its XAML.
    /// </summary>
    public MainWindow()
    {
        InitializeComponent();
    }
}
