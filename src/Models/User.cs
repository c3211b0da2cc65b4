/*
 * Account state that UserService replaces whole on login and logout instead of editing it field by
 * field.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIDATEC.MVVM.Models;

public partial class User : ObservableObject
{
    [ObservableProperty] private string login = string.Empty;
    [ObservableProperty] private bool isLoggedIn;
    [ObservableProperty] private string standartFileVersion = string.Empty;
}
