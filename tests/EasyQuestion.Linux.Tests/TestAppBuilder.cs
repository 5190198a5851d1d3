using Avalonia;
using Avalonia.Headless;
using EasyQuestion.Linux.Services;
using EasyQuestion.Linux.ViewModels;
using Microsoft.AspNetCore.Mvc.Testing;

[assembly: AvaloniaTestApplication(typeof(EasyQuestion.Linux.Tests.TestAppBuilder))]

namespace EasyQuestion.Linux.Tests;

/// <summary>The real App, with App.axaml's resources and styles, under the headless platform.</summary>
public static class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}

/// <summary>stubs/Server hosted in-process; its HttpClient is handed to ServerClient.</summary>
public sealed class StandInServer : WebApplicationFactory<Program>
{
    public async Task<AppViewModel> SignInAsync(string accessCode)
    {
        var viewModel = new AppViewModel(new ServerClient(CreateClient()))
        {
            AccessCode = accessCode,
            AcceptedDocuments = true,
        };
        await viewModel.LoginCommand.ExecuteAsync(null);
        return viewModel;
    }
}
