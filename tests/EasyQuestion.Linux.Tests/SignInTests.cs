using EasyQuestion.Linux.Services;
using EasyQuestion.Linux.ViewModels;

namespace EasyQuestion.Linux.Tests;

public class SignInTests
{
    [Fact]
    public async Task SignInShowsTheCabinetAndHistory()
    {
        using var server = new StandInServer();
        var viewModel = await server.SignInAsync(" ab12cd34 ");

        Assert.True(viewModel.ShowTopActions);
        Assert.False(viewModel.ShowLogin || viewModel.IsLoading || viewModel.HasError);
        Assert.Equal("Иванова Мария Сергеевна", viewModel.FullName);
        Assert.Equal("ИМ", viewModel.Initials);
        Assert.Equal("Сова", viewModel.Codename);
        Assert.Equal("Квадратные уравнения", viewModel.ExamTitle);
        Assert.Equal("40 мин", viewModel.DurationText);
        // Gives 1 of 3 because two of the student's three attempts belong to the current exam and
        // the third belongs to another.
        Assert.Equal("1 из 3", viewModel.RemainingAttempts);
        Assert.Equal("Доступен", viewModel.State);
        Assert.Equal("85%", viewModel.LastResultText);
        Assert.Equal("17 из 20 баллов · 20.11.2026", viewModel.LastResultDetails);
        // Rows run newest first. The best flags go to the 85% attempt and to the only attempt at
        // the other exam, and only current-exam rows are highlighted.
        Assert.Equal(
            [
                new StudentHistoryRow("Квадратные уравнения", "20.11.2026 10:15", "17/20", "85%", "", "Сдан", 4, true, true),
                new StudentHistoryRow("Квадратные уравнения", "12.11.2026 11:00", "9/20", "45%", "нарушений: 2", "Не сдан", 2, false, true),
                new StudentHistoryRow("Древний Рим", "05.10.2026 09:30", "12/15", "80%", "", "Сдан", 4, true, false),
            ],
            viewModel.History);
    }

    [Fact]
    public async Task SignInMistakesStayOnTheLoginCard()
    {
        using var server = new StandInServer();
        // Nothing is expected to listen on port 9 of the loopback address, so a request sent there
        // fails as unreachable.
        var offline = new ServerClient(new HttpClient { BaseAddress = new Uri("http://127.0.0.1:9/") });

        async Task<AppViewModel> TryAsync(ServerClient client, string code, bool accepted)
        {
            var viewModel = new AppViewModel(client) { AccessCode = code, AcceptedDocuments = accepted };
            await viewModel.LoginCommand.ExecuteAsync(null);
            Assert.True(viewModel.ShowLogin);
            Assert.True(viewModel.HasError);
            Assert.Equal("Войти", viewModel.SignInText);
            return viewModel;
        }

        // Against an absent server, so that a request sent would end in the "unreachable" message.
        var empty = await TryAsync(offline, "  ", true);
        var notAccepted = await TryAsync(offline, "AB12CD34", false);
        var unreachable = await TryAsync(offline, "AB12CD34", true);
        // Only this case reaches a running server, which answers 401 for an unknown code.
        var unknown = await TryAsync(new ServerClient(server.CreateClient()), "ZZ99ZZ99", true);
        Assert.Contains("недоступен", unreachable.ErrorMessage);
        Assert.Contains("Неверный код", unknown.ErrorMessage);
        // Each of the four failure paths must produce its own message.
        Assert.Equal(4, new[] { empty, notAccepted, unreachable, unknown }.Select(m => m.ErrorMessage).Distinct().Count());

        // The same view model recovers: consent is still set, and a new attempt clears the old
        // error and opens the cabinet.
        unknown.AccessCode = "AB12CD34";
        await unknown.LoginCommand.ExecuteAsync(null);
        Assert.True(unknown.ShowTopActions);
        Assert.False(unknown.HasError);
    }

    [Fact]
    public async Task StudentWithNoAttemptsSeesAnEmptyHistory()
    {
        using var server = new StandInServer();
        var viewModel = await server.SignInAsync("QW34ER56");

        // With no attempts, all 3 remain and both result texts fall back to their no-attempt
        // forms.
        Assert.Equal("3 из 3", viewModel.RemainingAttempts);
        Assert.Equal("Доступен", viewModel.State);
        Assert.Equal("—", viewModel.LastResultText);
        Assert.Equal("Попыток пока не было", viewModel.LastResultDetails);
        Assert.True(viewModel.IsHistoryEmpty);
    }

    [Fact]
    public async Task UsedUpAttemptsCloseTheExamAndTheEarliestTieIsBest()
    {
        using var server = new StandInServer();
        var viewModel = await server.SignInAsync("ZX78CV90");

        // Here the attempts equal MaxAttempts. The two attempts tie on percentage, so the earlier
        // one, listed second, is the best.
        Assert.Equal("0 из 2", viewModel.RemainingAttempts);
        Assert.Equal("Попытки исчерпаны", viewModel.State);
        Assert.Equal([false, true], viewModel.History.Select(row => row.IsBest));
    }

    [Fact]
    public async Task LogOutReturnsToAnEmptyLoginCard()
    {
        using var server = new StandInServer();
        var viewModel = await server.SignInAsync("AB12CD34");

        viewModel.LogOutCommand.Execute(null);

        Assert.True(viewModel.ShowLogin);
        Assert.False(viewModel.ShowTopActions);
        Assert.Equal("", viewModel.AccessCode);
        Assert.False(viewModel.AcceptedDocuments);
        Assert.Equal("", viewModel.FullName);
        // Once LogOut clears _cabinet, the exam title falls back to its no-assignment text.
        Assert.Equal("Нет текущего назначения", viewModel.ExamTitle);
        Assert.True(viewModel.IsHistoryEmpty);
    }
}
