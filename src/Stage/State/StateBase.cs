/*
 * Defines the common shape of a state bound to an owner object. Every subclass must supply Add,
 * Remove and Update, while LateUpdate and the hit and attack hooks do nothing by default, so a
 * state overrides only the events it reacts to.
 */
using UnityEngine;
using StaticData;
using KritikaMobile.Behavior;

namespace Stage.State
{
	public abstract class IState
	{
		public readonly StateBase StateBase;
		public bool IsDestory;
		public bool IsReserved;
		public GameObject Owner;
		public string actionId;

		public IState(GameObject owner, string actionId, StateBase stateBase)
		{	
			this.Owner = owner;
			this.StateBase = stateBase;
			this.actionId = actionId;
			this.IsDestory = false;
		}

		public abstract void Add();
		public abstract void Remove(float dt);

		public abstract void Update(float dt);
		public virtual void LateUpdate(float dt) {}

		public virtual void BeforeHit(ref float damage, ObjectBase attackerObjBase, Projectile projectileData) { }
		public virtual void AfterHit() { }
		public virtual void OnAttack(DamageInfo damage, ObjectBase defenderObj, FloatingHeader.DefType defType) { }
	}

	/// <summary>
	/// Pairs a state's name with its remaining time.
	/// </summary>
	public class StateDebug
	{
		public string name;
		public float remain;

		public StateDebug(string name, float remain)
		{
			this.name = name;
			this.remain = remain;
		}
	}

}
