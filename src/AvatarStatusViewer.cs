/*
 * Shows, for each avatar part, how many pieces the player holds and the stat bonus of the matching
 * collection level. OnSetData reads three counts from AccountManager and pairs each with a part
 * type by position. For each status panel it fills the count label and passes that level's Status
 * to OnSetStatus to build the stat text.
 */
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public class AvatarStatusViewer : MonoBehaviour {
	/// <summary>
	/// Parallel to avatarCounts: position 0 is body, 1 is weapon, 2 is accessory, so the wing count
	/// at position 2 reads the accessory collection.
	/// </summary>
	System.Collections.Generic.List< StaticData.ItemData.Equip.PartType > partTypes = new System.Collections.Generic.List< StaticData.ItemData.Equip.PartType >();
	System.Collections.Generic.List< int > avatarCounts = new System.Collections.Generic.List<int>();

	public System.Collections.Generic.List<GameObject> statusGo;

	public void OnSetData() {
		int maxCount = SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString ()].MaxCount;

		avatarCounts = new System.Collections.Generic.List<int> ();
		avatarCounts.Add (SingletonMonoBehaviour<AccountManager>.Instance.avatarBodyCount);
		avatarCounts.Add (SingletonMonoBehaviour<AccountManager>.Instance.avatarWeaponCount);
		avatarCounts.Add (SingletonMonoBehaviour<AccountManager>.Instance.avatarWingCount);

		partTypes = new System.Collections.Generic.List<StaticData.ItemData.Equip.PartType>();
		partTypes.Add (StaticData.ItemData.Equip.PartType.AVATAR_BODY);
		partTypes.Add (StaticData.ItemData.Equip.PartType.AVATAR_WEAPON);
		partTypes.Add (StaticData.ItemData.Equip.PartType.AVATAR_ACCESSORY);


		// statusGo is indexed into the three-entry lists, so it may hold at most three panels.
		for (int i = 0; i < statusGo.Count; ++i) {
			// Panels for parts with no pieces are hidden.
			if (avatarCounts [i] < 1){
				statusGo [i].SetActive (false);
			} else {
				statusGo[i].SetActive(true);
				
				UILabel[] labels = statusGo[i].GetComponentsInChildren<UILabel>();
				foreach (UILabel label in labels) {
					// Counts are clamped to MaxCount and used 1-based: with MaxCount 10, a count
					// of 15 reads collection entry 9.
					int count = avatarCounts[i] >= maxCount ? maxCount : avatarCounts[i];
					// Labels are matched by GameObject name, so each panel needs children named
					// Label_Count and Label_Status.
					if (label.name == "Label_Count") {
						label.text = string.Format( Locale.Locale.Localize( "UI.Shop.AvatarStatusCount" ), count.ToString() );
					}
					if (label.name == "Label_Status") {
						OnSetStatus (label,SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData [partTypes[i].ToString()].CollectionStatusList [count - 1].Status);
					}
				}
			}
		}
    }

	/// <summary>
	/// Lists every positive field, not just two, one per line as localized name then value. Damage
	/// fractions are shown times 100 with "%", and other fields are floored.
	/// </summary>
	void OnSetStatus(UILabel _label, StaticData.ClassData.Status _status) {
		_label.text = string.Empty;

		foreach (FieldInfo field in typeof(StaticData.ClassData.Status).GetFields()) {
			string[] splitField = (field.ToString()).Split(new char[]{' '});

			float fieldValue = (float)field.GetValue(_status);
			if (fieldValue > 0.0f) {
				StringBuilder sb = new StringBuilder();
				sb.Append( Locale.Locale.Localize( "UI.Status." + splitField[1] ) );
				sb.Append(" ");
				sb.Append(splitField[1]=="AttackDamage" || splitField[1]=="ReceivingDamageReduction" ? Locale.Locale.GetFormattedNumber (fieldValue * 100.0f, "N") : Locale.Locale.GetFormattedNumber ((long)Mathf.FloorToInt (fieldValue)));
				sb.Append(splitField[1]=="AttackDamage" || splitField[1]=="ReceivingDamageReduction" ? "%" : string.Empty);
				// The newline goes only between entries, so the text has no leading blank line.
				_label.text += (_label.text == string.Empty ? string.Empty : "\n") + sb.ToString();
			}
		}
	}
}
