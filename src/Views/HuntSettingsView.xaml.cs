using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для HuntSettingsView.xaml
/// </summary>
public partial class HuntSettingsView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public HuntSettingsView()
    {
        InitializeComponent();
    }
}
