using System.Reflection;
using System.Text;

/// <summary>
/// The member list a record's ToString prints: "Name = value" for each public instance field and
/// readable property, joined by ", ".
/// </summary>
internal static class RecordText
{
    /// <summary>
    /// Appends the members of value to builder; true when at least one was written.
    /// </summary>
    public static bool PrintMembers(object value, StringBuilder builder)
    {
        bool any = false;
        foreach (MemberInfo member in value.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            object? memberValue;
            if (member is FieldInfo field)
            {
                memberValue = field.GetValue(value);
            }
            else if (member is PropertyInfo { CanRead: true } property && property.GetIndexParameters().Length == 0)
            {
                memberValue = property.GetValue(value);
            }
            else
            {
                continue;
            }

            if (any)
            {
                builder.Append(", ");
            }

            builder.Append(member.Name).Append(" = ").Append(memberValue);
            any = true;
        }

        return any;
    }
}
