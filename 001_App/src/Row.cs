/// <summary>
/// One row of the Battlesheet window's stats (MainWindow9's alerts).
/// </summary>
public sealed class Row
{
}
