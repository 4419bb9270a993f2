internal readonly partial struct Profile2
{
    public int GetPriority() => queuedPlayers;

    public int GetLimit() => totalPlayers;

    public int GetCount() => currentPlayers;

    // The note editor's reading of this value: a note of a track's caption.

    /// <summary>The note's start.</summary>
    public double __nada6703ca9ab2d272d1badbb() => activeMatchShare;

    /// <summary>The note's length.</summary>
    public double NoteLength() => queuePressureShare;

    /// <summary>The caption (input box) the note is written in.</summary>
    public int __n0e7515cdd1fae50105d1e11d() => currentPlayers;

    /// <summary>The track (script index) the note belongs to.</summary>
    public int NoteTrack() => totalPlayers;

    /// <summary>The note's row (its pitch).</summary>
    public int __need817a507cbbbccf8f9454f() => roomsOpen;

    /// <summary>Where the note's text starts in its caption.</summary>
    public int __nae31926d1310c0c1087a24b2() => queuedPlayers;

    public int GetCaretIndex() => queuedPlayers;

    /// <summary>A copy starting elsewhere.</summary>
    public Profile2 qhj(double start) => new(currentPlayers, roomsOpen, queuedPlayers, start, queuePressureShare, totalPlayers, totalRooms, dataStatus, connectedType, snapshotTimeUtc, hasSnapshot);

    /// <summary>A copy with another length.</summary>
    public Profile2 qhk(double length) => new(currentPlayers, roomsOpen, queuedPlayers, activeMatchShare, length, totalPlayers, totalRooms, dataStatus, connectedType, snapshotTimeUtc, hasSnapshot);

    /// <summary>A copy standing elsewhere: another row, caret, start and length.</summary>
    public Profile2 WithNote(int row, int caret, double start, double length) => new(currentPlayers, row, caret, start, length, totalPlayers, totalRooms, dataStatus, connectedType, snapshotTimeUtc, hasSnapshot);

    private bool PrintMembers(System.Text.StringBuilder builder) => RecordText.PrintMembers(this, builder);
}
