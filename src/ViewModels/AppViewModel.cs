/*
 * Drives the main window through three screens held in _screen: login, loading and cabinet. The
 * view flags and the cabinet texts are plain getters over _screen, _login and _cabinet. Signing in
 * checks the code and consent, calls ServerClient.LoginAsync and then GetCabinetAsync, builds the
 * history rows and switches screen; logging out clears all of it. The getters keep no stored
 * values, so Show raises a change for every property at once, and any change of state must end in
 * a Show call to reach the view. Profile and legal-document requests go out as events for the
 * window to handle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EasyQuestion.Linux.Services;

namespace EasyQuestion.Linux.ViewModels;

/// <summary>
/// The main window's state: the login card, the loading view, then the student's cabinet.
/// </summary>
public partial class AppViewModel : ObservableObject
{
    private enum Screen
    {
        Login,
        Loading,
        Cabinet,
    }

    /// <summary>
    /// Used to upper-case the initials and to name the month in TodayText, so both follow Russian
    /// rules whatever the machine's culture is.
    /// </summary>
    private static readonly CultureInfo Russian = CultureInfo.GetCultureInfo("ru-RU");

    private readonly ServerClient _server;
    private Screen _screen = Screen.Login;
    private LoginResponse? _login;
    private CabinetResponse? _cabinet;

    public AppViewModel()
        : this(new ServerClient())
    {
    }

    public AppViewModel(ServerClient server)
    {
        _server = server;
    }

    /// <summary>Asks the window to open the profile dialog.</summary>
    public event EventHandler? ProfileRequested;

    /// <summary>Asks the window to open a document's address in the system browser.</summary>
    public event EventHandler<Uri>? DocumentRequested;

    [ObservableProperty]
    private string _accessCode = string.Empty;

    [ObservableProperty]
    private bool _acceptedDocuments;

    /// <summary>
    /// Raising SignInText with IsBusy makes the button text change while LoginAsync waits for the
    /// server.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SignInText))]
    private bool _isBusy;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasError))]
    private string? _errorMessage;

    public bool ShowLogin => _screen == Screen.Login;

    public bool IsLoading => _screen == Screen.Loading;

    public bool ShowTopActions => _screen == Screen.Cabinet;

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    public string SignInText => IsBusy ? "Проверяем код…" : "Войти";

    public string LoginStatusText => $"Сервер: {_server.BaseAddress.Authority}";

    public string LoadingCaption => "Загружаем кабинет…";

    public string FullName => _login?.Student.FullName ?? string.Empty;

    public string GroupName => _login?.Student.GroupName ?? string.Empty;

    public string Codename => _login?.Student.Codename ?? string.Empty;

    /// <summary>
    /// Takes the first letter of at most two space-separated words, so "Иванова Мария Сергеевна"
    /// gives "ИМ" and an empty name gives an empty string.
    /// </summary>
    public string Initials => string.Concat(FullName
        .Split(' ', StringSplitOptions.RemoveEmptyEntries)
        .Take(2)
        .Select(word => char.ToUpper(word[0], Russian)));

    public string TodayText => DateTime.Today.ToString("d MMMM yyyy", Russian);

    private ExamInfo? Exam => _cabinet?.Exam;

    private IReadOnlyList<AttemptInfo> Attempts => _cabinet?.Attempts ?? [];

    /// <summary>
    /// Counts only attempts at the current exam, since Attempts also holds other exams. For
    /// example, MaxAttempts 3 with two matching attempts gives 1, and more attempts than allowed
    /// stop at 0.
    /// </summary>
    private int AttemptsLeft =>
        Exam is null ? 0 : Math.Max(0, Exam.MaxAttempts - Attempts.Count(attempt => attempt.ExamId == Exam.Id));

    public string ExamTitle => Exam?.Title ?? "Нет текущего назначения";

    public string Subject => Exam?.Subject ?? "—";

    public string TeacherName => Exam?.TeacherName ?? "—";

    public string DurationText => Exam is null ? "—" : $"{Exam.DurationMinutes} мин";

    public string QuestionCountText => Exam?.QuestionCount.ToString(CultureInfo.InvariantCulture) ?? "—";

    public string RemainingAttempts => Exam is null ? "—" : $"{AttemptsLeft} из {Exam.MaxAttempts}";

    /// <summary>
    /// Checks run in order: no exam, closed exam, then no attempts left. A closed exam with
    /// attempts left therefore still reads as closed.
    /// </summary>
    public string State => Exam is null ? "—"
        : !Exam.IsOpen ? "Закрыт"
        : AttemptsLeft == 0 ? "Попытки исчерпаны"
        : "Доступен";

    /// <summary>
    /// The latest attempt by completion time across all exams, not only the current one; MaxBy
    /// gives null when the list is empty.
    /// </summary>
    private AttemptInfo? LastAttempt => Attempts.MaxBy(attempt => attempt.CompletedAt);

    public string LastResultText => LastAttempt is null ? "—" : $"{Percent(LastAttempt)}%";

    public string LastResultDetails => LastAttempt is null
        ? "Попыток пока не было"
        : $"{LastAttempt.Score} из {LastAttempt.MaxScore} баллов · {LastAttempt.CompletedAt:dd.MM.yyyy}";

    public IReadOnlyList<StudentHistoryRow> History { get; private set; } = [];

    public bool IsHistoryEmpty => History.Count == 0;

    /// <summary>
    /// Raises the view flags and the login texts (with every other member), for a DataContext set
    /// after construction.
    /// </summary>
    public void NotifyInitialView() => Show(_screen);

    /// <summary>
    /// The code is trimmed and upper-cased before the empty check, so a code of only blanks counts
    /// as empty. The consent check comes before any request is sent. A 401 gets the wrong-code
    /// message, while other HTTP failures and timeouts get the unreachable one; both leave the
    /// login card showing. The finally block resets IsBusy on every path.
    /// </summary>
    [RelayCommand]
    private async Task LoginAsync()
    {
        ErrorMessage = null;
        var code = AccessCode.Trim().ToUpperInvariant();
        if (code.Length == 0)
        {
            ErrorMessage = "Введите код доступа.";
            return;
        }

        if (!AcceptedDocuments)
        {
            ErrorMessage = "Примите правила и юридические документы, чтобы войти.";
            return;
        }

        IsBusy = true;
        try
        {
            _login = await _server.LoginAsync(code);
        }
        catch (HttpRequestException e) when (e.StatusCode == HttpStatusCode.Unauthorized)
        {
            ErrorMessage = "Неверный код доступа. Проверьте код, выданный преподавателем.";
            return;
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
        {
            ErrorMessage = $"Сервер {_server.BaseAddress.Authority} недоступен. Попробуйте позже.";
            return;
        }
        finally
        {
            IsBusy = false;
        }

        // Loading shows only after sign-in succeeds. If the cabinet call then fails, the error is
        // set but the cabinet screen still opens with no cabinet data, so its fields show their
        // dashes.
        Show(Screen.Loading);
        try
        {
            _cabinet = await _server.GetCabinetAsync(_login.Token);
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException)
        {
            ErrorMessage = "Не удалось загрузить кабинет. Выйдите и войдите снова.";
        }

        // History has no change notice of its own, so it must be rebuilt before Show; Show's
        // blanket notice is what makes the view reread History and IsHistoryEmpty.
        History = BuildHistory();
        Show(Screen.Cabinet);
    }

    /// <summary>
    /// Resets everything a later sign-in reads, including consent, so the next student must accept
    /// the documents again. Show comes last so that the emptied texts reach the view.
    /// </summary>
    [RelayCommand]
    private void LogOut()
    {
        _login = null;
        _cabinet = null;
        History = [];
        AccessCode = string.Empty;
        AcceptedDocuments = false;
        ErrorMessage = null;
        Show(Screen.Login);
    }

    [RelayCommand]
    private void OpenProfile() => ProfileRequested?.Invoke(this, EventArgs.Empty);

    [RelayCommand]
    private void OpenPrivacyPolicy() => DocumentRequested?.Invoke(this, new Uri(_server.BaseAddress, "legal/privacy"));

    [RelayCommand]
    private void OpenTerms() => DocumentRequested?.Invoke(this, new Uri(_server.BaseAddress, "legal/terms"));

    /// <summary>Shows a view; every member is raised, as the cabinet's all follow the same answers.</summary>
    private void Show(Screen screen)
    {
        _screen = screen;
        OnPropertyChanged(string.Empty);
    }

    /// <summary>
    /// Rounds half away from zero: 17 of 20 gives 85, 9 of 20 gives 45, and 1 of 8 (12.5) gives 13.
    /// A MaxScore of 0 gives 0 instead of dividing by zero.
    /// </summary>
    private static int Percent(AttemptInfo attempt) =>
        attempt.MaxScore == 0 ? 0 : (int)Math.Round(100.0 * attempt.Score / attempt.MaxScore, MidpointRounding.AwayFromZero);

    private List<StudentHistoryRow> BuildHistory()
    {
        // Picks one best attempt per exam: the highest percentage, with the earliest completion
        // winning a tie. Records compare by value, so Contains below also marks any attempt equal
        // field for field to a best one.
        var best = Attempts
            .GroupBy(attempt => attempt.ExamId)
            .Select(test => test.OrderByDescending(Percent).ThenBy(attempt => attempt.CompletedAt).First())
            .ToHashSet();
        // Rows run newest first. A CheatScore of 0 leaves its cell blank, and IsHighlighted marks
        // attempts at the current exam.
        return Attempts
            .OrderByDescending(attempt => attempt.CompletedAt)
            .Select(attempt => new StudentHistoryRow(
                attempt.TestTitle,
                attempt.CompletedAt.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture),
                $"{attempt.Score}/{attempt.MaxScore}",
                $"{Percent(attempt)}%",
                attempt.CheatScore == 0 ? string.Empty : $"нарушений: {attempt.CheatScore}",
                attempt.Passed ? "Сдан" : "Не сдан",
                attempt.Grade,
                best.Contains(attempt),
                attempt.ExamId == Exam?.Id))
            .ToList();
    }
}
