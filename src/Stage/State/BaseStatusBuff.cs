/*
 * Applies a set of stat bonuses from static data to the owner's ObjectBase on Add and subtracts
 * them again on Remove. Every field is read once in the constructor, so Add and Remove on one
 * instance use the same numbers and must be called as a pair. For a PlayerController most bonuses
 * also go into its buffStatus record, and three of them (attack damage, received damage reduction,
 * critical damage) go only there instead of onto the ObjectBase. Owners without an ObjectBase are
 * left untouched.
 */
using UnityEngine;

namespace Stage.State
{
		public class BaseStatusBuff : IState
		{
				private float bonusAttackPower;
				private float bonusAttackPowerRate;
				private float bonusAttackDamage;
				private float bonusAttackSpeedRate;
				private float bonusCriticalChance;
				private float bonusHealthPoint;
				private float bonusHealthPointRate;
				private float bonusMana;
				private float bonusManaRate;
				private float bonusArmor;
				private float bonusArmorRate;
				private float bonusReceivingDamageReduction;
				private float bonusMovementSpeedRate;
				private float bonusThorns;
				private float bonusThornsDef;
				private float bonusCriticalDamage;
				private float bonusDoubleAtkChance;  // 二刀流確率
				private float bonusDoubleAtkPowerRate; // 二刀追加攻撃力率
				/// <summary>
				/// Added and subtracted rather than set, so overlapping buffs add up and the flag
				/// total returns to its prior value only after each of them has been removed.
				/// </summary>
				private int bonusSuperArmorFlag;				// この値は 0 or 1 で設定してくだされ。0:非適用, 1:適用
				/// <summary>
				/// Value returned by addDoubleAtkPowerRate in Add; Remove subtracts this instead of
				/// the configured rate, so the undo matches what the owner reported applying.
				/// </summary>
				private float realBonusDoubleAtkPowerRate;
				private float bonusSubExpRate;
        private float bonusPTAttackPowerRate; // 物理攻撃力率
        private float bonusMTAttackPowerRate; // 魔法攻撃力率
				public BaseStatusBuff(GameObject owner, string actionId, StaticData.StateBase stateData)
						: base(owner, actionId, stateData)
				{
						StaticData.BaseStatusBuff data = stateData as StaticData.BaseStatusBuff;
						bonusAttackPower = data.BonusAttackPower;
						bonusAttackPowerRate = data.BonusAttackPowerRate;
						bonusAttackDamage = data.BonusAttackDamage;
						bonusAttackSpeedRate = data.BonusAttackSpeedRate;
						bonusCriticalChance = data.BonusCriticalChance;
						bonusHealthPoint = data.BonusHealthPoint;
						bonusHealthPointRate = data.BonusHealthPointRate;
						bonusMana = data.BonusMana;
						bonusManaRate = data.BonusManaRate;
						bonusArmor = data.BonusArmor;
						bonusArmorRate = data.BonusArmorRate;
						bonusReceivingDamageReduction = data.BonusReceivingDamageReduction;
						bonusMovementSpeedRate = data.BonusMovementSpeedRate;
						bonusThorns = data.BonusThorns;
						bonusThornsDef = data.BonusThornsDef;
						bonusCriticalDamage = data.BonusCriticalDamage;
						bonusDoubleAtkChance = data.BonusDoubleAtkChance;
						bonusDoubleAtkPowerRate = data.BonusDoubleAtkPowerRate;
						bonusSuperArmorFlag = data.BonusSuperArmorFlag;
						bonusSubExpRate = data.BonusSubExpRate;
            bonusPTAttackPowerRate = data.BonusPTAttackPowerRate;
            bonusMTAttackPowerRate = data.BonusMTAttackPowerRate;
				}

				public override void Add()
				{
						ObjectBase ob = Owner.GetComponent<ObjectBase>();
						if (ob) {
								ob.AttackPower += bonusAttackPower;
								ob.NTAttackPowerRate += bonusAttackPowerRate;

								ob.AttackSpeed += bonusAttackSpeedRate;
								ob.BonusCriticalChance += bonusCriticalChance;
								ob.PTAttackPowerRate += bonusPTAttackPowerRate;
                ob.MTAttackPowerRate += bonusMTAttackPowerRate;
								ob.HealthPoint += bonusHealthPoint;
								ob.BonusHealthPointRate += bonusHealthPointRate;
								// Runs after HealthPoint has already been raised, so the rate
								// applies to the new maximum. Example: HealthPoint 1000, bonus 100
								// and rate 0.1 give 1100 and an amount of 100 + 110 = 210 passed
								// to ChangeStatus for HP.
								ob.ChangeStatus(ObjectBase.StatusType.HP, false, bonusHealthPoint + (ob.HealthPoint * bonusHealthPointRate));

								ob.Mana += bonusMana;
								ob.BonusManaRate += bonusManaRate;
								ob.Armor += bonusArmor;
								ob.NTArmorRate += bonusArmorRate;
								ob.BonusMovementSpeedRate += bonusMovementSpeedRate;
								ob.thorns += bonusThorns;
								ob.thornsDef += bonusThornsDef;
								ob.doubleAtkChance += bonusDoubleAtkChance;
								ob.SubExpBonusRate += bonusSubExpRate;
								// The owner decides how much of the rate it takes; that result is
								// kept for Remove.
								realBonusDoubleAtkPowerRate = ob.addDoubleAtkPowerRate(bonusDoubleAtkPowerRate);
								ob.SuperArmorFlag += bonusSuperArmorFlag;

								// Players keep these three values in buffStatus only; other
								// objects take them directly.
								if (ob is PlayerController) {
										PlayerController playerController = ob as PlayerController;

										playerController.buffStatus.AttackDamage += bonusAttackDamage;
										playerController.buffStatus.ReceivingDamageReduction += bonusReceivingDamageReduction;
										playerController.buffStatus.CriticalDamage += bonusCriticalDamage;

										playerController.buffStatus.AttackPower += bonusAttackPower;
										playerController.buffStatus.Armor += bonusArmor;
										playerController.buffStatus.HealthPoint += bonusHealthPoint;
										playerController.buffStatus.Mana += bonusMana;
                    playerController.buffStatus.PTAttackPowerRate += bonusPTAttackPowerRate;
                    playerController.buffStatus.MTAttackPowerRate += bonusMTAttackPowerRate;
										playerController.buffStatus.AttackSpeed += bonusAttackSpeedRate;
										playerController.buffStatus.BonusCriticalChance += bonusCriticalChance;
										playerController.buffStatus.BonusHealthPointRate += bonusHealthPointRate;
										playerController.buffStatus.SubExpBonusRate += bonusSubExpRate;
								} else {
										ob.AttackDamage += bonusAttackDamage;
										ob.ReceivingDamageReduction += bonusReceivingDamageReduction;
										ob.CriticalDamage += bonusCriticalDamage;
								}
						}
				}

				public override void Remove(float dt)
				{
						ObjectBase ob = Owner.GetComponent<ObjectBase>();
						if (ob) {
								// Mirror of Add on the same fields; current HP and mana are then
								// clamped below rather than reversing the ChangeStatus call.
								ob.AttackPower -= bonusAttackPower;
								ob.NTAttackPowerRate -= bonusAttackPowerRate;
								ob.AttackSpeed -= bonusAttackSpeedRate;
								ob.BonusCriticalChance -= bonusCriticalChance;
								ob.HealthPoint -= bonusHealthPoint;
								ob.BonusHealthPointRate -= bonusHealthPointRate;
								ob.Mana -= bonusMana;
								ob.BonusManaRate -= bonusManaRate;
								ob.Armor -= bonusArmor;
								ob.NTArmorRate -= bonusArmorRate;
								ob.BonusMovementSpeedRate -= bonusMovementSpeedRate;
								ob.thorns -= bonusThorns;
								ob.thornsDef -= bonusThornsDef;
								ob.doubleAtkChance -= bonusDoubleAtkChance;
								ob.doubleAtkPowerRate -= realBonusDoubleAtkPowerRate;
								ob.SuperArmorFlag -= bonusSuperArmorFlag;
								ob.SubExpBonusRate -= bonusSubExpRate;
								ob.PTAttackPowerRate -= bonusPTAttackPowerRate;
								ob.MTAttackPowerRate -= bonusMTAttackPowerRate;

								// Lowering the maximums can leave current HP or mana above them,
								// so they are cut down to the new limits, e.g. current 1150 with a
								// total that drops to 1000 becomes 1000.
								if (ob.CurrentHealthPoint > ob.TotalHealthPoint) {
										ob.CurrentHealthPoint = ob.TotalHealthPoint;
								}

								if (ob.CurrentManaPoint > ob.Mana) {
										ob.CurrentManaPoint = ob.Mana;
								}

								// Reverses the buffStatus entries for players and the three direct
								// fields for other objects, matching the split in Add.
								if (ob is PlayerController) {
										PlayerController playerController = ob as PlayerController;
										playerController.buffStatus.AttackDamage -= bonusAttackDamage;
										playerController.buffStatus.ReceivingDamageReduction -= bonusReceivingDamageReduction;
										playerController.buffStatus.CriticalDamage -= bonusCriticalDamage;

										playerController.buffStatus.AttackPower -= bonusAttackPower;
										playerController.buffStatus.Armor -= bonusArmor;
										playerController.buffStatus.HealthPoint -= bonusHealthPoint;
										playerController.buffStatus.Mana -= bonusMana;
                    playerController.buffStatus.PTAttackPowerRate -= bonusPTAttackPowerRate;
                    playerController.buffStatus.MTAttackPowerRate -= bonusMTAttackPowerRate;
										playerController.buffStatus.AttackSpeed -= bonusAttackSpeedRate;
										playerController.buffStatus.BonusCriticalChance -= bonusCriticalChance;
										playerController.buffStatus.BonusHealthPointRate -= bonusHealthPointRate;
										playerController.buffStatus.SubExpBonusRate -= bonusSubExpRate;
								} else {
										ob.AttackDamage -= bonusAttackDamage;
										ob.ReceivingDamageReduction -= bonusReceivingDamageReduction;
										ob.CriticalDamage -= bonusCriticalDamage;
								}
						}
				}

				public override void Update(float dt)
				{
				}
		}
}
