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
		string[] names = Enum.GetNames(typeof(Achievements.AcIds));
		StringBuilder list = new StringBuilder();
		int earned = 0;
		for (int i = 0; i < names.Length; i++)
		{
			if (!GameData.achievementsEarned[i])
			{
				continue;
			}
			list.Append(earned % 2 == 0 ? "\n" : ",  ");
			list.Append(Spaced(names[i]));
			earned++;
		}
		return "Earned " + earned + " of " + names.Length + (earned > 0 ? "\n" + list : "\n\nKeep mining to earn them!");
	}

	/// <summary>
	/// "FirstBlockBroken" -> "First Block Broken".
	/// </summary>
	private static string Spaced(string name)
	{
		StringBuilder s = new StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
			{
				s.Append(' ');
			}
			s.Append(name[i]);
		}
		return s.ToString();
	}
}
