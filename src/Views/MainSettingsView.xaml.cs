using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для MainSettingsView.xaml
/// </summary>
public partial class MainSettingsView : UserControl
{
    /// <summary>
    /// All behaviour lives in the XAML; this only loads the markup.
    /// </summary>
    public MainSettingsView()
    {
        InitializeComponent();
    }
}
