/// <summary>
/// One drawn item of a series group: in the note editor, a note-on or note-off the playback worker
/// sends to the player at its time (seconds from the group's start).
/// </summary>
public sealed class RenderItem
{
    private readonly double time;
    private readonly bool noteOn;
    private readonly double end;
    private readonly int track;
    private readonly int program;
    private readonly int pitch;
    private readonly int velocity;
    private readonly int channel;
    private readonly int bank;

    public RenderItem(double time, bool noteOn, double end, int track, int program, int pitch, int velocity, int channel, int bank)
    {
        this.time = time;
        this.noteOn = noteOn;
        this.end = end;
        this.track = track;
        this.program = program;
        this.pitch = pitch;
        this.velocity = velocity;
        this.channel = channel;
        this.bank = bank;
    }

    public double dlo() => time;

    /// <summary>Whether the item re-sounds a held note; the editor's items never do.</summary>
    public bool dlp() => false;

    public bool ajwi() => noteOn;

    public double ajwo() => end;

    public int ajwj() => track;

    public int dls() => program;

    public int ajwk() => pitch;

    public int dlq() => velocity;

    /// <summary>The volume, 0-15.</summary>
    public int dlt() => channel;

    /// <summary>The pan, 0-127.</summary>
    public int dlu() => bank;

    /// <summary>No voice id: the player keys the voice by track and pitch.</summary>
    public int dlr() => int.MinValue;

    public double ajwl() => 0d;

    public int dlv() => -1;

    public double ajwn() => double.NaN;
}
