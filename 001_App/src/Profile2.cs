internal readonly partial struct Profile2
{
    public int GetPriority() => queuedPlayers;

    public int GetLimit() => totalPlayers;

    public int GetCount() => currentPlayers;

    private bool PrintMembers(System.Text.StringBuilder builder) => RecordText.PrintMembers(this, builder);
}
