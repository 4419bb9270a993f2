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
            elapsedTicks = totalCount;
            remainingTicks = currentCount;
            budgetTicks = visibleCount;
            spentTicks = pendingCount;
            hasRemaining = hasScoredCount;
            reserveTicks = scoredCount;
            secondaryTicks = revocableCount;
            tertiaryTicks = revokedCount;
            isCapped = hasRemovableCount;
            totalTicks = removableCount;
            extraTicks = removedCount;
            ratioValue = survivalRatio;
            leftRatio = totalArea;
            rightRatio = revokedArea;
            isFinal = isComplete;
            isBoosted = isFlaggedToday;
        }

        public long GetTotalCount() => elapsedTicks;
        public long GetCurrentCount() => remainingTicks;
        public long GetVisibleCount() => budgetTicks;
        public long GetPendingCount() => spentTicks;
        public bool HasScoredCount() => hasRemaining;
        public long GetScoredCount() => reserveTicks;
        public long GetRevocableCount() => secondaryTicks;
        public long GetRevokedCount() => tertiaryTicks;
        public bool HasRemovableCount() => isCapped;
        public long GetRemovableCount() => totalTicks;
        public long GetRemovedCount() => extraTicks;
        public double GetSurvivalRatio() => ratioValue;
        public double GetTotalArea() => leftRatio;
        public double GetRevokedArea() => rightRatio;
        public bool IsComplete() => isFinal;
        public bool IsFlaggedToday() => isBoosted;
    }
}
