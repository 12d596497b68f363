using UnityEngine;

/// <summary>
/// Very simple script that activates or deactivates an object when the button is pressed.
/// Can be used to create intricate tooltips and menus.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object that will be activated or deactivated.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Whether the target will be set active or inactive.
	/// </summary>

	public bool state = true;

	/// <summary>
	/// NGUI sends OnClick to this object. With no target the click does nothing; otherwise the
	/// target takes state, so false hides it.
	/// </summary>
	void OnClick ()
	{
		if (target != null)
			NGUITools.SetActive(target, state);
	}
}
