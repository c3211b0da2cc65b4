using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для DailySettingsItemView.xaml
/// </summary>
public partial class DailySettingsItemView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public DailySettingsItemView()
    {
        InitializeComponent();
    }
}
