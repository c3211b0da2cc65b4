using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для DriverView.xaml
/// </summary>
public partial class DriverView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public DriverView()
    {
        InitializeComponent();
    }
}
