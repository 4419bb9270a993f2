/// <summary>
/// Source format of a precomputed layout.
/// </summary>
public enum RenderMode
{
    /// <summary>One note is highlighted.</summary>
    qf1f354675c02 = 1,

    /// <summary>Every sounding note is highlighted.</summary>
    q6b588a4ce435 = 2,
}
