/*
 * Applies a class-dependent status buff to a player: a table built from the state data picks the
 * entry for the player's class, and a BaseStatusBuff built from that entry applies or removes the
 * bonuses. Non-player owners, and classes with neither an entry nor a fallback, are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage.State
{
		public class ClassStatusBuff : IState
		{
				private Dictionary<StaticData.ClassData.ClassType, StaticData.ClassStatus> statusDic;
				public ClassStatusBuff(GameObject owner, string actionId, StaticData.StateBase stateData) :
						base(owner, actionId, stateData)
				{
						SetDic(stateData as StaticData.ClassStatusBuff);
				}

				private void SetDic(StaticData.ClassStatusBuff data)
				{
						statusDic = new Dictionary<StaticData.ClassData.ClassType, StaticData.ClassStatus>();

						if (data == null || data.ClassStatusList == null) {
								return;
						}

						foreach (StaticData.ClassStatus cs in data.ClassStatusList) {
								// Keyed by class type; a duplicate class in the list makes
								// Dictionary.Add throw.
								statusDic.Add(cs.ClassTypeName, cs);
						}
				}

				public override void Add()
				{
						PlayerController pc = Owner.GetComponent<PlayerController>();
						if (pc) {
								StaticData.ClassStatus cs = GetClassStatus(pc.ClassInfo.ClassTypeName);
								if (cs == null) {
										return;
								}
								// Remove builds a fresh BaseStatusBuff from the same entry, so the
								// values it subtracts come from the static data, not from this
								// instance.
								BaseStatusBuff ss = new BaseStatusBuff(Owner, actionId, cs.BaseStatus);
								ss.Add();
						}
				}

				private StaticData.ClassStatus GetClassStatus(StaticData.ClassData.ClassType classType)
				{
						int cType = (int)classType;
						// Class ids of 100 and above map to the class 100 lower, e.g. 103 uses the
						// entry for 3.
						if (cType >= 100) {
								cType -= 100;
						}
						StaticData.ClassData.ClassType type = (StaticData.ClassData.ClassType)cType;

						if (statusDic.ContainsKey(type)) {
								return statusDic[type];
						}

						// An entry under None serves as the fallback for classes not listed.
						if (statusDic.ContainsKey(StaticData.ClassData.ClassType.None)) {
								return statusDic[StaticData.ClassData.ClassType.None];
						}

						return null;
				}

				public override void Remove(float dt)
				{
						PlayerController pc = Owner.GetComponent<PlayerController>();
						if (pc) {
								StaticData.ClassStatus cs = GetClassStatus(pc.ClassInfo.ClassTypeName);
								if (cs == null) {
										return;
								}

								BaseStatusBuff ss = new BaseStatusBuff(Owner, actionId, cs.BaseStatus);
								ss.Remove(dt);
						}
				}

				public override void Update(float dt)
				{
				}
		}
}
