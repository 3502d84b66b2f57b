/// <summary>
/// Summary after a rewarded ad: pays the free picks AdsController worked out and shows the amount.
/// </summary>
public class AdRewardPopup : SimplePopup
{
	public AdRewardPopup(bool daily, double reward) : base("Free Picks!", "You earned\n\n<color=orange>" + GUIUtil.SuffixifyDouble(reward) + " picks</color>\n\nThanks for watching!")
	{
		GameData.EarnPicks(reward);
		popupJingle = ResourceManager.AudioLabel.DailyReward;
	}
}
