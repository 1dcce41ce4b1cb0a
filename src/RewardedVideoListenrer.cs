/// <summary>
/// A script that shows a rewarded video gets the reward here.
/// </summary>
public interface RewardedVideoListenrer
{
    void RewardedVideoComplete();
}
