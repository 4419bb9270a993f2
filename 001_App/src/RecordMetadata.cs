/// <summary>
/// Attachment of a session record.
/// </summary>
public sealed class RecordMetadata
{
}
