using System.Collections.Generic;
using UnityEngine;

namespace Stage.State
{
	/// <summary>
	/// 한 액션이 건 상태들의 묶음. CurrentTime 은 묶음이 시작된 뒤 흐른 시간이고, 각 상태는
	/// StartTime 에 Add, EndTime 에 Remove 된다 (-1 이면 시작은 0, 끝은 묶음이 지워질 때).
	/// </summary>
	public class StateGroup
	{
		public float CurrentTime;
		public List<IState> stateList = new List<IState>();

		// Add 가 불린 뒤 Remove 되기 전인 상태들
		private List<IState> activeList = new List<IState>();

		public void Init(string actionId, GameObject owner, IEnumerable<StaticData.StateBase> stateDataList)
		{
			CurrentTime = 0f;
			stateList.Clear();
			activeList.Clear();

			if (stateDataList == null)
				return;

			foreach (StaticData.StateBase stateData in stateDataList)
			{
				if (stateData == null)
					continue;
				IState state = StateFactory.Get(owner, actionId, stateData);
				stateList.Add(state);
			}

			// 시작 시간이 0 인 상태는 묶음이 걸린 그 순간에 적용된다.
			Activate();
		}

		static float StartOf(IState state)
		{
			return state.StateBase.StartTime < 0f ? 0f : state.StateBase.StartTime;
		}

		void Activate()
		{
			for (int i = 0; i < stateList.Count; i++)
			{
				IState state = stateList[i];
				if (state.IsReserved || state.IsDestory)
					continue;
				if (CurrentTime >= StartOf(state))
				{
					state.IsReserved = true;
					activeList.Add(state);
					state.Add();
				}
			}
		}

		void Deactivate(float dt)
		{
			for (int i = activeList.Count - 1; i >= 0; i--)
			{
				IState state = activeList[i];
				float endTime = state.StateBase.EndTime;
				if (state.IsDestory || (endTime >= 0f && CurrentTime >= endTime))
				{
					activeList.RemoveAt(i);
					state.IsDestory = true;
					state.Remove(dt);
				}
			}
		}

		public void Update(float dt)
		{
			CurrentTime += dt;
			Activate();

			for (int i = 0; i < activeList.Count; i++)
			{
				if (!activeList[i].IsDestory)
					activeList[i].Update(dt);
			}

			Deactivate(dt);
		}

		public void LateUpdate(float dt)
		{
			for (int i = 0; i < activeList.Count; i++)
			{
				if (!activeList[i].IsDestory)
					activeList[i].LateUpdate(dt);
			}
		}

		public void BeforeHit(ref float damage, ObjectBase attackerObjBase, StaticData.Projectile projectileData)
		{
			for (int i = 0; i < activeList.Count; i++)
				activeList[i].BeforeHit(ref damage, attackerObjBase, projectileData);
		}

		public void AfterHit()
		{
			for (int i = 0; i < activeList.Count; i++)
				activeList[i].AfterHit();
		}

		public void OnAttack(DamageInfo damage, ObjectBase defenderObj, FloatingHeader.DefType defType)
		{
			for (int i = 0; i < activeList.Count; i++)
				activeList[i].OnAttack(damage, defenderObj, defType);
		}

		/// <summary>
		/// 아직 끝나지 않은 상태를 모두 Remove 한다. 시작 전인 상태는 적용된 적이 없으므로 되돌릴 것도 없다.
		/// </summary>
		public void RemoveAll(float dt)
		{
			List<IState> list = activeList;
			activeList = new List<IState>();
			foreach (IState state in list)
			{
				state.IsDestory = true;
				state.Remove(dt);
			}
			foreach (IState state in stateList)
				state.IsDestory = true;
		}
	}
}
