/*
 * Builds the main window's layout in code: a three-row grid holding a bound header, a tab row and
 * a content area that fills the remaining height.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml.Styling;
using EasyQuestion.Linux.ViewModels;
using LucideIcon = Lucide.Avalonia.LucideIcon;

namespace EasyQuestion.Linux.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Header texts bind by property name to the window's DataContext at runtime, so a renamed
    /// view-model property leaves that text blank instead of failing to compile.
    /// </summary>
    private static void InitializeComponent(MainWindow window)
    {
        window.CanResize = true;
        window.Width = 1040;
        window.Height = 720;
        window.MinWidth = 400;
        window.MinHeight = 300;
        window.Title = "EasyQuestion";
        window.Padding = new Thickness(0);
        window.WindowDecorations = WindowDecorations.Full;

        var root = new Border { Background = ColorHex("#F8FAFC") };

        var grid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,*") };

        var header = new Border {
            BorderThickness = new Thickness(0, 0, 0, 1),
            BorderBrush = (IBrush)Application.Current!.FindResource("BorderBrush")!,
            Padding = new Thickness(18, 13, 18, 13),
            Child = new Grid {
                ColumnDefinitions = new ColumnDefinitions("2*,1.15*,0.8*,0.8*,0.55*"),
                ColumnSpacing = 10,
                Children = {
                    new StackPanel { Spacing = 2, Children = {
                        new TextBlock { [!TextBlock.TextProperty] = new Binding("SystemTitle"), FontWeight = FontWeight.SemiBold, TextWrapping = TextWrapping.Wrap },
                        new TextBlock { [!TextBlock.TextProperty] = new Binding("SystemSubtitle"), Classes = { "muted" }, FontSize = 12 },
                    }},
                    new TextBlock { [Grid.ColumnProperty] = 1, [!TextBlock.TextProperty] = new Binding("TermText"), VerticalAlignment = VerticalAlignment.Center },
                    new TextBlock { [Grid.ColumnProperty] = 2, [!TextBlock.TextProperty] = new Binding("CourseName"), VerticalAlignment = VerticalAlignment.Center },
                    new TextBlock { [Grid.ColumnProperty] = 3, [!TextBlock.TextProperty] = new Binding("UserName"), VerticalAlignment = VerticalAlignment.Center },
                    new Border { [Grid.ColumnProperty] = 4, Background = (IBrush)Application.Current!.FindResource("OrangeSoftBrush")!, CornerRadius = new CornerRadius(6), Padding = new Thickness(8, 5), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center,
                        Child = new TextBlock { [!TextBlock.TextProperty] = new Binding("SyncStatus"), Foreground = (IBrush)Application.Current!.FindResource("OrangeDarkBrush")!, FontWeight = FontWeight.Bold },
                    },
                }
            }
        };

        var tabs = TabsBar();
        var content = ContentRouter();

        Grid.SetRow(header, 0);
        Grid.SetRow(tabs, 1);
        Grid.SetRow(content, 2);
        grid.Children.Add(header);
        grid.Children.Add(tabs);
        grid.Children.Add(content);
        root.Child = grid;
        window.Content = root;
    }

    /// <summary>A row for the tabs, under the header.</summary>
    private static Control TabsBar() =>
        new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, Margin = new Thickness(18, 8) };

    /// <summary>The content area; its row takes the remaining height.</summary>
    private static Control ContentRouter() => new ContentControl();

    /// <summary>
    /// Color.Parse throws on text it cannot read as a color.
    /// </summary>
    private static IBrush ColorHex(string hex) => new SolidColorBrush(Color.Parse(hex));
}
