/*
 * Fills one row of the avatar collection table for a 1-based collection level and marks which of
 * the player's three avatar counts sit on that row. SetData sets the row state by comparing the
 * level with the body collection's MaxCount. It then writes two status values per part through
 * FillData and calls UpdateSelectedInfo, which reads the currentIndex, isMax and notOpened flags
 * that SetData set.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

public class AvatarCollectionListContents : MonoBehaviour {
	private int index;
	
	/// <summary>
	/// Index 0 holds the level text; indexes 1 to 6 take two status values each, for body, weapon
	/// and accessory in that order.
	/// </summary>
	public System.Collections.Generic.List<UILabel> labels;
	public UISprite cover;
	
	/// <summary>
	/// Icons 0, 1 and 2 follow the body, weapon and wing counts in UpdateSelectedInfo.
	/// </summary>
	public System.Collections.Generic.List<GameObject> selectedIcons;
	
	private int currentIndex = 0;
	private bool isMax = false;
	private bool notOpened = false;
	 
	public void SetData(int index)
	{
		// Levels above MaxCount keep the cover shown and read as not opened. The level equal to
		// MaxCount is flagged isMax, so it also marks counts beyond the cap.
		if( index > SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].MaxCount )
		{
			labels[0].text = Locale.Locale.Localize( "UI.Shop.AvatarCollection.NotOpened" );
			notOpened = true;
		}
		else
		{
			if( index == SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].MaxCount )
				isMax = true;
			
			labels[0].text = index.ToString ();
			cover.gameObject.SetActive( false );
		}

		// Out-of-range levels return here, leaving currentIndex at 0 and skipping the status text,
		// the tint and the icon refresh.
		if (index < 1 || index > SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString ()].CollectionStatusList.Count) {
			return;
		}


		currentIndex = index;
		FillData (1, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString ()].CollectionStatusList [index-1].Status);
		FillData (3, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [StaticData.ItemData.Equip.PartType.AVATAR_WEAPON.ToString ()].CollectionStatusList [index-1].Status);
		FillData (5, SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY.ToString ()].CollectionStatusList [index-1].Status);

		// Even rows get a different color on this row's own UISprite.
		if (index % 2 == 0) {
			GetComponent<UISprite>().color = new Color( (float)(133f/255f), (float)(72f/255f), (float)(72f/255f), (float)(203f/255f)); 
		}

		UpdateSelectedInfo ();
	}

	/// <summary>
	/// Writes exactly two labels starting at startIndex: the first two positive fields of status in
	/// the order GetFields returns them, then "-" for any slot left empty. For example, one
	/// positive field gives its value followed by "-".
	/// </summary>
	private void FillData(int startIndex, StaticData.ClassData.Status status) {
		int statusCount = 0;
		foreach (FieldInfo field in typeof(StaticData.ClassData.Status).GetFields()) {
			// field.ToString() gives "Type Name", so element 1 is the field name; the unboxing
			// cast below needs every public field to be a float.
			string[] splitField = (field.ToString()).Split(new char[]{' '});

			float fieldValue = (float)field.GetValue(status);
			if (fieldValue > 0.0f) { 
				// The two damage fields are fractions shown as percentages: 0.05 becomes 5,
				// formatted with "N", plus "%". Other fields are floored, so 12.7 shows as 12.
				labels[startIndex++].text = (splitField[1]=="AttackDamage" || splitField[1]=="ReceivingDamageReduction" ? Locale.Locale.GetFormattedNumber (fieldValue * 100.0f, "N") : Locale.Locale.GetFormattedNumber ((long)Mathf.FloorToInt (fieldValue))) + (splitField[1]=="AttackDamage" ||  splitField[1]=="ReceivingDamageReduction" ? "%" : string.Empty);
				if (++statusCount > 1) {
					break;
				}
			}
		}

		for (; statusCount < 2; statusCount++)
			labels[startIndex++].text = "-";
	}

	public void UpdateSelectedInfo()
	{
		for (int i = 0; i < selectedIcons.Count; i++)
			selectedIcons [i].SetActive (false);

		// Example with MaxCount 10: a body count of 4 lights icon 0 on row 4 only, and a count of
		// 12 lights it on row 10 through isMax.
		if (
			(
				SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount == currentIndex && notOpened == false
			)
			||
			(
				isMax && SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount > currentIndex
			)
		)
			selectedIcons [0].SetActive (true);

		if (
			(
				SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount == currentIndex && notOpened == false
			)
			||
			(
				isMax && SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount > currentIndex
			)
		)
			selectedIcons [1].SetActive (true);

		if (
			(
				SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount == currentIndex && notOpened == false
			)
			||
			(
				isMax && SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount > currentIndex
			)
		)
			selectedIcons [2].SetActive (true);
	}
}
