/*
 * Panel whose buttons step the current localization language through the list of all languages:
 * select and next move forward one, previous moves back one.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LanguageSettings : GUIPanel
{
	public Button selectLanguageButton;
	public Button nextLanguageButton;
	public Button previousLanguageButton;

	public override void Awake()
	{
		base.Awake ();
		selectLanguageButton.SetupOnPress (() => {
			SwitchLanguage(1);
		});
		nextLanguageButton.SetupOnPress (() => {
			SwitchLanguage(1);
		});
		previousLanguageButton.SetupOnPress (() => {
			Debug.Log(1);
			SwitchLanguage(-1);
		});
	}

	void SwitchLanguage(int delta)
	{
		var locs = LocalizationManager.GetAllLanguages ();
		// Wraps around; e.g. 3 languages, index 0, delta -1 gives -1, then 2. A language not in
		// the list gives -1, so +1 lands on 0.
		int i = locs.IndexOf (LocalizationManager.CurrentLanguage);
		i += delta;
		while(i<0)
			i+=locs.Count;
		i %= locs.Count;
		LocalizationManager.CurrentLanguage = locs [i];
	}

}
