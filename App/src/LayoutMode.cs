/// <summary>
/// Mode of a layout spec.
/// </summary>
public enum LayoutMode
{
}
