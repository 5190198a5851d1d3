/*
 * Loads the app's XAML markup at startup, then, once the framework is ready, opens the main window
 * with a fresh AppViewModel as its data context.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using EasyQuestion.Linux.ViewModels;
using EasyQuestion.Linux.Views;

namespace EasyQuestion.Linux;

public class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Only a classic desktop lifetime gets a main window here; under any other lifetime no
        // window is created.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            desktop.MainWindow = new MainWindow
            {
                DataContext = new AppViewModel(),
            };
        }

        base.OnFrameworkInitializationCompleted();
    }
}
