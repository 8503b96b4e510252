// Stands in for the NGUI widget kit: labels, sprites, sliders and checkboxes.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1;
}

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool isOn;

	/// <summary>
	/// A new value is sent as functionName(bool) to eventReceiver, or to this object when unset,
	/// unless functionName is empty.
	/// </summary>
	public bool isChecked
	{
		get => isOn;
		set
		{
			if (value == isOn)
				return;
			isOn = value;
			if (!string.IsNullOrEmpty(functionName))
				(eventReceiver != null ? eventReceiver : gameObject).SendMessage(functionName, value);
		}
	}
}
