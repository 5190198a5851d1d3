namespace EasyQuestion.Linux.ViewModels;

/// <summary>
/// One finished attempt as the history table shows it.
/// </summary>
public record StudentHistoryRow(
    string TestTitle, string Date, string Score, string Percentage, string CheatScore,
    string Result, int Grade, bool IsBest, bool IsHighlighted);
