using System.Windows.Controls;

namespace BRIDATEC.MVVM.Views;

/// <summary>
/// Логика взаимодействия для ContactsView.xaml
/// </summary>
public partial class ContactsView : UserControl
{
    /// <summary>
    /// Only loads the XAML; the view holds no code-behind logic.
    /// </summary>
    public ContactsView()
    {
        InitializeComponent();
    }
}
