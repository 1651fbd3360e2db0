/// <summary>
/// Which caller started a rewarded video; ShopController picks the reward from it.
/// </summary>
public enum RewardedVideoSource
{
    InGame,
    FinishPuzzle2X,
    VideoPanel
}
