using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using EasyQuestion.Linux.ViewModels;
using EasyQuestion.Linux.Windows;

namespace EasyQuestion.Linux.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        // Loads the declared layout; named controls exist only after this call.
        InitializeComponent();
    }
}
