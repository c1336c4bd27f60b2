// Stand-in for the Optimus platform's side of the link, which can't be had here: it answers the
// connector's three POSTs under /Optimus/1.0.0, prints one line for each request it gets, and
// answers the registration with the configuration array read from the file that
// --configuration names.
// dotnet run --project stubs/OptimusPlatform -- --urls http://127.0.0.1:5080 --configuration FILE

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var configuration = File.ReadAllText(app.Configuration["configuration"]);

async Task Print(string name, HttpRequest request)
{
    using var reader = new StreamReader(request.Body);
    Console.WriteLine(name + ": " + await reader.ReadToEndAsync());
}

app.MapPost("/Optimus/1.0.0/Connection", async (HttpRequest request) =>
{
    await Print("connection", request);
    return Results.Content(configuration, "application/json");
});
app.MapPost("/Optimus/1.0.0/State", async (HttpRequest request) => { await Print("state", request); });
app.MapPost("/Optimus/1.0.0/Events", async (HttpRequest request) => { await Print("events", request); });

app.Run();
