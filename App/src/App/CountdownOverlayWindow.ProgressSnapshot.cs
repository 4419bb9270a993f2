namespace App;

public sealed partial class CountdownOverlayWindow
{
    public sealed partial class ProgressSnapshot
    {
        /// <summary>
        /// A snapshot of the progress section. A negative current count means no current value;
        /// the scored and removable counts count only when their flags are set.
        /// </summary>
        public ProgressSnapshot(long totalCount, long currentCount, long visibleCount, long pendingCount, bool hasScoredCount, long scoredCount, long revocableCount, long revokedCount, bool hasRemovableCount, long removableCount, long removedCount, double survivalRatio, double totalArea, double revokedArea, bool isComplete, bool isFlaggedToday)
        {
            this.totalCount = totalCount;
            this.currentCount = currentCount;
            this.visibleCount = visibleCount;
            this.pendingCount = pendingCount;
            this.hasScoredCount = hasScoredCount;
            this.scoredCount = scoredCount;
            this.revocableCount = revocableCount;
            this.revokedCount = revokedCount;
            this.hasRemovableCount = hasRemovableCount;
            this.removableCount = removableCount;
            this.removedCount = removedCount;
            this.survivalRatio = survivalRatio;
            this.totalArea = totalArea;
            this.revokedArea = revokedArea;
            this.isComplete = isComplete;
            this.isFlaggedToday = isFlaggedToday;
        }

        public long GetTotalCount() => totalCount;
        public long GetCurrentCount() => currentCount;
        public long GetVisibleCount() => visibleCount;
        public long GetPendingCount() => pendingCount;
        public bool HasScoredCount() => hasScoredCount;
        public long GetScoredCount() => scoredCount;
        public long GetRevocableCount() => revocableCount;
        public long GetRevokedCount() => revokedCount;
        public bool HasRemovableCount() => hasRemovableCount;
        public long GetRemovableCount() => removableCount;
        public long GetRemovedCount() => removedCount;
        public double GetSurvivalRatio() => survivalRatio;
        public double GetTotalArea() => totalArea;
        public double GetRevokedArea() => revokedArea;
        public bool IsComplete() => isComplete;
        public bool IsFlaggedToday() => isFlaggedToday;
    }
}
