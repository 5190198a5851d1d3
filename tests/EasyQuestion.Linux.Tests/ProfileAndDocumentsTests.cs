using Avalonia.Headless.XUnit;
using EasyQuestion.Linux.Services;
using EasyQuestion.Linux.ViewModels;
using EasyQuestion.Linux.Views;
using EasyQuestion.Linux.Windows;

namespace EasyQuestion.Linux.Tests;

public class ProfileAndDocumentsTests
{
    [Fact]
    public void DocumentCommandsAskForTheServersPages()
    {
        // No request is sent here, so the base address only has to resolve; the test compares only
        // the URIs raised by the events.
        var viewModel = new AppViewModel(new ServerClient(new HttpClient { BaseAddress = new Uri("http://localhost:5080/") }));
        var asked = new List<Uri>();
        viewModel.DocumentRequested += (_, address) => asked.Add(address);

        viewModel.OpenPrivacyPolicyCommand.Execute(null);
        viewModel.OpenTermsCommand.Execute(null);

        Assert.Equal([new Uri("http://localhost:5080/legal/privacy"), new Uri("http://localhost:5080/legal/terms")], asked);
    }

    [AvaloniaFact]
    public async Task ProfileOpensOverMainWindowWithTheStudent()
    {
        using var server = new StandInServer();
        var viewModel = await server.SignInAsync("AB12CD34");
        var window = new MainWindow { DataContext = viewModel };
        window.Show();

        viewModel.OpenProfileCommand.Execute(null);

        var profile = Assert.Single(window.OwnedWindows.OfType<ProfileWindow>());
        Assert.True(StartTests.Shows(profile, "Иванова Мария Сергеевна"));
        Assert.True(StartTests.Shows(profile, "Сова"));
    }
}
