/// <summary>
/// One node of a graph layout.
/// </summary>
public sealed class Node
{
}
