using UnityEngine;

/// <summary>
/// Simple example script showing how the popup list can be used to change the active localization language.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		// With no known languages the list keeps its authored items, but changes are still
		// forwarded.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
		EventDelegate.Add(mList.onChange, OnChange);
	}

	/// <summary>
	/// NGUI sets UIPopupList.current while it runs the onChange callbacks.
	/// </summary>
	void OnChange () { Localization.language = UIPopupList.current.value; }
}
