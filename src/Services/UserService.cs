using System.Net.Http;
using System.Net.Http.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIDATEC.MVVM.Models;

namespace BRIDATEC.MVVM.Services;

/// <summary>
/// Talks to the account server, whose address is the environment variable ACCOUNT_SERVER.
/// </summary>
public partial class UserService : ObservableObject
{
    private static readonly HttpClient Http = new();

    private readonly string _server = (Environment.GetEnvironmentVariable("ACCOUNT_SERVER") ?? "https://cyletix.example").TrimEnd('/');

    [ObservableProperty] private User user = new();

    /// <summary>
    /// On success User becomes a logged-in user with the server's current version.
    /// </summary>
    public async Task TryAuthAsync(string login, string password)
    {
        var response = await Http.PostAsJsonAsync($"{_server}/api/login", new { login, password });
        if (response.IsSuccessStatusCode)
            User = new User { Login = login, IsLoggedIn = true, StandartFileVersion = await response.Content.ReadAsStringAsync() };
    }

    public async Task Logout()
    {
        await Http.PostAsJsonAsync($"{_server}/api/logout", new { login = User.Login });
        User = new User();
    }

    /// <summary>
    /// Returns true only when the server took the message.
    /// </summary>
    public bool SendMessage(string text)
    {
        return Http.PostAsJsonAsync($"{_server}/api/message", new { login = User.Login, text }).Result.IsSuccessStatusCode;
    }
}
