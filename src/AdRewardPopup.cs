/// <summary>
/// Summary after a rewarded ad: pays the free picks when made (double with the first ad of the
/// day, the daily bonus the ad button advertises) and shows the amount.
/// </summary>
public class AdRewardPopup : SimplePopup
{
	public AdRewardPopup(bool daily, double reward) : base(daily ? "Daily Bonus!" : "Free Picks!", RewardText(daily, reward))
	{
		GameData.EarnPicks(daily ? reward * 2 : reward);
		popupJingle = ResourceManager.AudioLabel.DailyReward;
	}

	private static string RewardText(bool daily, double reward)
	{
		string text = "You earned\n\n<color=orange>" + GUIUtil.SuffixifyDouble(daily ? reward * 2 : reward) + " picks</color>";
		if (daily)
		{
			text += "\n\nDouble picks for your\nfirst video today!";
		}
		return text + "\n\nThanks for watching!";
	}
}
