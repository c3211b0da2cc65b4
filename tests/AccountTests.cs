/*
 * Tests log-in, log-out and support messages through UserService and ContactsViewModel, against
 * the server that ACCOUNT_SERVER names.
 */
using Microsoft.Extensions.DependencyInjection;
using BRIDATEC.MVVM;
using BRIDATEC.MVVM.Services;
using BRIDATEC.MVVM.ViewModels;

namespace BRIDATEC.Tests;

/// <summary>
/// Against the account server stand-in that .ci/run starts (ACCOUNT_SERVER); its users are in
/// stubs/AccountServer/accounts.json.
/// </summary>
public class AccountTests
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets fresh singletons.
    /// </summary>
    private readonly IServiceProvider _services = App.Build();

    private UserService Users => _services.GetRequiredService<UserService>();

    [Fact]
    public async Task AListedUserLogsInAndOut()
    {
        await Users.TryAuthAsync("demo", "demo-password");
        Assert.True(Users.User.IsLoggedIn);
        // TryAuthAsync stores the login reply's body as StandartFileVersion.
        Assert.Equal("1.0.0", Users.User.StandartFileVersion);

        await Users.Logout();
        Assert.False(Users.User.IsLoggedIn);
    }

    [Fact]
    public async Task AWrongPasswordIsRefused()
    {
        await Users.TryAuthAsync("demo", "wrong");
        Assert.False(Users.User.IsLoggedIn);
    }

    [Fact]
    public async Task SendsOnlyAMessageWithText()
    {
        var contacts = _services.GetRequiredService<ContactsViewModel>();
        var log = _services.GetRequiredService<LogService>();
        await Users.TryAuthAsync("demo", "demo-password");

        contacts.Message = "Hello";
        await contacts.SendMessage();
        Assert.Equal("The message has been sent", log.Log);
        Assert.Equal("Hello", contacts.LastMessage);
        Assert.Equal(string.Empty, contacts.Message);

        // A successful send has cleared Message, so this second send is empty. The test expects it
        // to log Error and to keep LastMessage as Hello.
        await contacts.SendMessage();
        Assert.Equal("Error", log.Log);
        Assert.Equal("Hello", contacts.LastMessage);
    }
}
