/*
 * Keeps the owner alive while the state is active by raising health to 1 whenever it is at or
 * below 0.0001, checked every tick and right after each hit. For example, a hit that leaves -30 HP
 * is reset to 1 in AfterHit.
 */
using UnityEngine;

namespace Stage.State
{
    public class Undying : IState
    {
        ObjectBase ownerObject;

        public Undying(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            ownerObject = owner.GetComponent<ObjectBase>();
        }

        public override void Add()
        {
        }
        
        public override void Remove(float dt)
        {
        }

        public override void Update(float dt)
        {
            StayAlive();
        }

        public override void AfterHit()
        {
            StayAlive();
        }

        void StayAlive()
        {
            if (ownerObject.CurrentHealthPoint <= 0.0001f)
            {
                ownerObject.CurrentHealthPoint = 1;
            }
        }
    }
}
