using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для DailySettingsView.xaml
/// </summary>
public partial class DailySettingsView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public DailySettingsView()
    {
        InitializeComponent();
    }
}
