using System;
using System.Text;

/// <summary>
/// Lists the achievements earned so far, two to a line, under the earned count.
/// </summary>
public class AchievePopup : SimplePopup
{
	public AchievePopup() : base("Achievements", EarnedText())
	{
	}

	private static string EarnedText()
	{
		Array ids = Enum.GetValues(typeof(Achievements.AcIds));
		StringBuilder list = new StringBuilder();
		int earned = 0;
		foreach (Achievements.AcIds id in ids)
		{
			if (!GameData.achievementsEarned[(int)id])
			{
				continue;
			}
			list.Append(earned % 2 == 0 ? "\n" : ",  ");
			list.Append(Translation.GetLocString(id));
			earned++;
		}
		return "Earned " + earned + " of " + ids.Length + (earned > 0 ? "\n" + list : "\n\nKeep mining to earn them!");
	}
}
