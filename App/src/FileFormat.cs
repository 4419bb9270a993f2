using System;

/// <summary>
/// Entries the MainWindow11 list shows.
/// </summary>
public static class FileFormat
{
    /// <summary>
    /// One notification: shown from StartTicks (UTC ticks, 0 for always) until its end (UTC ticks,
    /// 0 for open-ended), with its level, kind, app, placement, texts and counts.
    /// </summary>
    public sealed class FileEntry(long endTicks, byte level, byte kind, int appId, float top, float left, float spacing, string headerText, string footerText, string placeholderText, string hintText, int errorCount, int successCount, double anchorX, double anchorY)
    {
        public string Label { get; set; } = string.Empty;

        public string Caption { get; set; } = string.Empty;

        public int RecordId { get; set; }

        public long StartTicks { get; set; }

        public bool IsActiveAt(DateTime now) => StartTicks <= now.Ticks && (endTicks == 0 || now.Ticks < endTicks);

        public bool IsActive() => IsActiveAt(DateTime.UtcNow);

        /// <summary>The end, or now for an open-ended entry.</summary>
        public long GetEndTicks(DateTime now) => endTicks == 0 ? now.Ticks : endTicks;

        public DateTime? GetStartTime() => StartTicks > 0 ? new DateTime(StartTicks, DateTimeKind.Utc) : null;

        /// <summary>The next time the entry starts or ends; null when neither lies ahead.</summary>
        public DateTime? GetNextChange()
        {
            long now = DateTime.UtcNow.Ticks;
            if (StartTicks > now)
                return new DateTime(StartTicks, DateTimeKind.Utc);
            return endTicks > now ? new DateTime(endTicks, DateTimeKind.Utc) : null;
        }

        public byte GetLevel() => level;

        public byte GetKind() => kind;

        public int GetAppId() => appId;

        public float GetTop() => top;

        public float GetLeft() => left;

        public float GetSpacing() => spacing;

        public string GetHeaderText() => headerText;

        public string GetFooterText() => footerText;

        public string GetPlaceholderText() => placeholderText;

        public string GetHintText() => hintText;

        public int GetErrorCount() => errorCount;

        public int GetSuccessCount() => successCount;

        public double GetAnchorX() => anchorX;

        public double GetAnchorY() => anchorY;
    }
}
