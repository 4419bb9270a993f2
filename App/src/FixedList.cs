using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// A read-only list over the array it is given.
/// </summary>
internal sealed class FixedList<T> : ReadOnlyCollection<T>
{
    public FixedList(IList<T> items)
        : base(items)
    {
    }
}
