/// <summary>
/// How a rewarded video ended, as GAdsManager reports it to its caller.
/// </summary>
public enum RewardVideoResult
{
	Finished,
	Skipped,
	Failed,
}
