using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для StatisticsView.xaml
/// </summary>
public partial class StatisticsView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public StatisticsView()
    {
        InitializeComponent();
    }
}
