using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace EasyQuestion.Linux.ViewModels;

/// <summary>
/// Converters that MainWindow.axaml's history rows use.
/// </summary>
public static class LinuxUi
{
    /// <summary>A highlighted row gets App.axaml's soft orange; the others stay transparent.</summary>
    public static readonly IValueConverter BrushConverter = new FuncValueConverter<bool, IBrush?>(
        highlighted => highlighted ? Application.Current?.FindResource("OrangeSoftBrush") as IBrush : Brushes.Transparent);

    /// <summary>
    /// A text followed by a space, so that Runs side by side read apart; nothing stays nothing. Run.Text
    /// binds both ways, so the way back drops the space again.
    /// </summary>
    public static readonly IValueConverter VisibleTextConverter = new FuncValueConverter<string?, string>(
        text => string.IsNullOrEmpty(text) ? string.Empty : text + " ",
        text => text?.TrimEnd(' '));
}
