using UnityEngine;

/// <summary>
/// Update prompt from the version check. The update button opens the store; a required update
/// can't be dismissed (no Later button, no tap outside) and stays after the store opens.
/// </summary>
public class VersionPopup : ChoicePopup
{
	private bool required;

	public VersionPopup(string version, string desc, bool required = false)
	{
		this.required = required;
		string title = required ? "Update Required" : "Update Available";
		if (!string.IsNullOrEmpty(version))
		{
			title += ": " + version;
		}
		if (string.IsNullOrEmpty(desc))
		{
			desc = "A new version is available\nin the store.";
		}
		Setup(title, desc, "Update", required ? null : "Later");
		dismissable = !required;
		if (required)
		{
			popupJingle = ResourceManager.AudioLabel.GenericError;
		}
	}

	protected override void FirstPressed()
	{
		GameData.OpenAppStore();
		if (!required)
		{
			popUpComplete = true;
		}
	}
}
