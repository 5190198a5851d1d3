using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using EasyQuestion.Linux.ViewModels;
using EasyQuestion.Linux.Views;

namespace EasyQuestion.Linux.Tests;

public class StartTests
{
    /// <summary>Whether a text of the window shows: it and all its logical parents are visible.</summary>
    internal static bool Shows(Window window, string text) =>
        window.GetLogicalDescendants().OfType<TextBlock>().First(block => block.Text == text)
            .GetSelfAndLogicalAncestors().OfType<Control>().All(control => control.IsVisible);

    [AvaloniaFact]
    public void StartOpensMainWindowOnTheLoginCard()
    {
        // As App opens it under the classic desktop lifetime, which the headless platform doesn't start.
        var window = new MainWindow { DataContext = new AppViewModel() };
        window.Show();

        Assert.True(Shows(window, "Вход"));
        Assert.False(Shows(window, "КАБИНЕТ УЧЕНИКА"));
        Assert.False(Shows(window, "Загружаем кабинет…"));
    }
}
