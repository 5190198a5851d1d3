using Avalonia.Controls;
using Avalonia.Interactivity;

namespace EasyQuestion.Linux.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // DataContext is read on open, so it may be set after construction; other types are
        // ignored.
        Opened += (_, _) => (DataContext as ViewModels.AppViewModel)?.NotifyInitialView();
    }
}
