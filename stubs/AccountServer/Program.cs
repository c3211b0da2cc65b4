// Stand-in for the account server that UserService talks to (a sign-in service, not rebuilt).
// Start it with: dotnet run --project stubs/AccountServer -- --urls http://127.0.0.1:5057
// Its users and the current version are in accounts.json beside it. It accepts a listed login
// with its password and refuses any other, and keeps non-empty support messages in memory.
using System.Text.Json;

var app = WebApplication.Create(args);
var accounts = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json"))).RootElement;
var messages = new List<Message>();

app.MapPost("/api/login", (Credentials credentials) =>
    accounts.GetProperty("users").TryGetProperty(credentials.Login ?? "", out var password) && password.GetString() == credentials.Password
        ? Results.Text(accounts.GetProperty("version").GetString())
        : Results.Unauthorized());

app.MapPost("/api/logout", () => Results.Ok());

app.MapPost("/api/message", (Message message) =>
{
    if (string.IsNullOrWhiteSpace(message.Text))
        return Results.BadRequest();
    lock (messages)
        messages.Add(message);
    return Results.Ok();
});

app.Run();

record Credentials(string? Login, string? Password);

record Message(string? Login, string? Text);
