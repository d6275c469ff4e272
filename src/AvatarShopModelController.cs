/*
 * Builds a shop preview of the current character's avatar and pet, then keeps it hidden until
 * shown. Init loads body, weapon, effects and accessory onto model3D, hands the mesh to the drag
 * controller on modelPan and shows the pet; Activate and Deactivate toggle panel, model and pet
 * together.
 */
using UnityEngine;


public class AvatarShopModelController: MonoBehaviour
{
	public GameObject modelPan;
	public GameObject model3D;
	
	//Pet
	public PetMeshController petMesh;
	
	private PlayerMeshController modelMeshController;
	
	// Use this for initialization
	public void Init () {
		modelMeshController=new PlayerMeshController(StaticData.StaticDataManager.Instance.ClassInfo[PlayerManager.Instance.currentCharacterInfo.classTypeString],true,false);
		model3D.SetActive(true);
		modelMeshController.LoadPlayerMesh(model3D,InventoryManager.Instance.GetCurrentBodyMeshPath(),InventoryManager.Instance.GetCurrentWeaponMeshPath(),false);
		modelMeshController.LoadCurrentPlayerEffect(model3D);
		modelMeshController.LoadEquipmentEffect(model3D,InventoryManager.Instance.GetCurrentAvatarAccessoryPath(),StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString());
		
		// The transform only exists after LoadPlayerMesh, so registering must follow loading.
		modelPan.GetComponent<MouseDragWheelController>().AddTarget(modelMeshController.PlayerMesh.PlayerMesh.transform);
		
		//Show pet
		petMesh.gameObject.SetActive(true);
		petMesh.ShowCurrentPetModel(petMesh.gameObject,modelPan);
		
		// Both end hidden after loading, so Activate must be called to show them.
		model3D.SetActive(false);
		petMesh.gameObject.SetActive(false);
	}
	
	public void Activate(){
		modelPan.SetActive(true);
		model3D.SetActive(true);
		petMesh.gameObject.SetActive(true);
	}
	public void Deactivate(){
		modelPan.SetActive(false);
		model3D.SetActive(false);
		petMesh.gameObject.SetActive(false);
	}
}
