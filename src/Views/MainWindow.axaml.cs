/*
 * Relays requests from an AppViewModel data context to window actions: profile requests open a
 * modal ProfileWindow sharing the same context, and document requests pass the address to the
 * platform launcher. Once the window has opened, it asks the view model to report its initial
 * view.
 */
using System;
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
    private AppViewModel? _viewModel;

    public MainWindow()
    {
        InitializeComponent();
        Opened += (_, _) => (DataContext as AppViewModel)?.NotifyInitialView();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        // Detach from the previous view model first, so a replaced context stops opening windows
        // here and a reassigned one isn't subscribed twice.
        if (_viewModel is not null)
        {
            _viewModel.ProfileRequested -= OnProfileRequested;
            _viewModel.DocumentRequested -= OnDocumentRequested;
        }

        _viewModel = DataContext as AppViewModel;
        if (_viewModel is not null)
        {
            _viewModel.ProfileRequested += OnProfileRequested;
            _viewModel.DocumentRequested += OnDocumentRequested;
        }
    }

    private void OnProfileRequested(object? sender, EventArgs e) =>
        new ProfileWindow { DataContext = DataContext }.ShowDialog(this);

    private void OnDocumentRequested(object? sender, Uri address) => Launcher.LaunchUriAsync(address);
}
