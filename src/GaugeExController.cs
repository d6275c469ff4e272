/*
 * Each frame copies the player's exGauge, read as 0 to 100, into the slider as a fraction and into
 * the label floored, so 57.8 shows 0.578 and "57".
 */
using UnityEngine;

public class GaugeExController : MonoBehaviour {

	UISlider slider;

	public UILabel labelExGauge;
	public PlayerController playerController;

	void Awake(){
		slider = GetComponent<UISlider> ();
	}

	void Update(){
		if (slider && playerController) {
			slider.value = playerController.exGauge / 100f;

			labelExGauge.text = Mathf.FloorToInt(playerController.exGauge).ToString();
		}
	}


}
