/*
 * Runs the auto-start settings panel. Opening it turns InventoryOverflowManager's AutoStart on and
 * copies its five stop-when-full flags into the toggles. Each toggle handler writes its flag
 * straight back to the manager, and the panel then either starts the stage or closes. Enabling and
 * disabling the GameObject adds and removes the panel on BackKeyManager's stack, so the back key
 * closes it through Hide.
 */
using UnityEngine;

public class AutoStartSettingController : MonoBehaviour, IBackKeyResponse {
	
	public UIToggle inventoryToggle;
	public UIToggle socketMeteorToggle;
	public UIToggle monsterWaveToggle;
	public UIToggle keyToggle;
	public UIToggle ingredientToggle;
	
	/// <summary>
	/// Activating the object fires OnEnable when it was inactive, and that pushes the panel onto
	/// the back-key stack before the toggles are filled.
	/// </summary>
	public void Init() {
        gameObject.SetActive(true);
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = true;
		
        inventoryToggle.value = SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopInventoryFull;
		socketMeteorToggle.value = SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopSocketMeteorFull;
		monsterWaveToggle.value = SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopMonsterWaveTicketFull;
		keyToggle.value = SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopBoxKeyFull;
		ingredientToggle.value = SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopManufactureIngredientFull;
	}
	
	/// <summary>
	/// AutoStart is turned off before deactivation, so a plain close cancels auto-start.
	/// Deactivation then takes the panel off the back-key stack through OnDisable.
	/// </summary>
	public void Hide() {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = false;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// When IsStopPopup returns true, the panel stays open and nothing starts. Otherwise AutoStart
	/// stays true and the object is hidden directly rather than through Hide, because Hide would
	/// reset the flag.
	/// </summary>
	public void AutoStartStage() {

        if (SingletonMonoBehaviour<InventoryOverflowManager>.Instance.IsStopPopup()) {
            return;
        }

		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.AutoStart = true;
		SingletonMonoBehaviour<UISelectStageModeManager>.Instance.OnGameStart();
		gameObject.SetActive(false);
	}
	
	public void OnInventoryToggleChange(bool toggleValue) {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopInventoryFull = toggleValue;
	}
	
	public void OnSocketMeteorToggleChange(bool toggleValue) {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopSocketMeteorFull = toggleValue;
	}
	
	public void OnMonsterWaveToggleChange(bool toggleValue) {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopMonsterWaveTicketFull = toggleValue;
	}
	
	public void OnKeyToggleChange(bool toggleValue) {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopBoxKeyFull = toggleValue;
	}
	
	public void OnIngredientToggleChange(bool toggleValue) {
		SingletonMonoBehaviour<InventoryOverflowManager>.Instance.StopManufactureIngredientFull = toggleValue;
	}
	
	#region BACK_KEY
	
	private void OnEnable() {
		PushStack();
	}

	private void OnDisable() {
		RemoveStack();
	}
	
	public void PushStack() {
		SingletonMonoBehaviour<BackKeyManager>.Instance.PushPopup(this);
	}
	
	public void RemoveStack() {
		// Removal is skipped when BackKeyManager has not been initialized, so disabling the panel
		// never reaches for an uninitialized manager.
		if (SingletonMonoBehaviour<BackKeyManager>.IsInit) {
			SingletonMonoBehaviour<BackKeyManager>.Instance.RemovePopup(this);
		}
	}
	
	public void BackKeyResponse() {
		Hide();
	}
	
	#endregion
}
