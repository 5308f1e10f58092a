/*
 * Copies a slider's current value into a Text every frame, using the value's default string form.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBindToSlider : MonoBehaviour
{
	public Text text;
	public Slider slider;

	void Update () {
		text.text = slider.value.ToString ();
	}
}
