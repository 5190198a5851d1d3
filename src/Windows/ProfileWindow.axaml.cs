using Avalonia.Controls;
using Avalonia.Interactivity;

namespace EasyQuestion.Linux.Windows;

/// <summary>
/// The signed-in student's profile, shown as a dialog over the main window.
/// </summary>
public partial class ProfileWindow : Window
{
    public ProfileWindow()
    {
        InitializeComponent();
    }

    private void OnCloseClick(object? sender, RoutedEventArgs e) => Close();
}
