/*
 * Moves the owner next to the skill controller's previous target, either in front of it or behind
 * it, and turns the owner to face the target. Each spot is checked with a wall-layer raycast from
 * the owner. A blocked spot is skipped, and IsFront decides only when both spots are open.
 */
using UnityEngine;

namespace Stage.State
{
    public class Teleport : IState
    {
        private bool isFront;
        private Transform tr;
        private SkillController skillController;
        private CharacterController player;

        public Teleport(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            StaticData.Teleport state = stateData as StaticData.Teleport;
            isFront = state.IsFront;
            tr = owner.transform;
            skillController = owner.GetComponent<SkillController>();
            player = owner.GetComponent<CharacterController>();
        }
        
        public override void Add()
        {
            if (skillController != null && skillController.prevTarget != null)
            {
                GameObject target = skillController.prevTarget;
                CharacterController c = target.GetComponent<CharacterController>();
                // Each spot is offset along the target's forward by the target's radius, or by 1
                // unit when the target has no CharacterController. For example, a target at the
                // origin facing +z with radius 0.5 gives front (0,0,0.5) and back (0,0,-0.5).
                float targetRadius = (c == null) ? 1.0f : c.radius;
                
                Vector3 frontPos = skillController.prevTarget.transform.position + skillController.prevTarget.transform.forward * targetRadius;
                Vector3 backPos = skillController.prevTarget.transform.position - skillController.prevTarget.transform.forward * targetRadius;

                // 순간이동 할 수 있는 위치가 없어서 return;
                if (!isTeleportAvailable(frontPos) && !isTeleportAvailable(backPos))
                {
                    // When both spots are blocked, the owner stays where it is and does not turn.
                    return;
                }
                else if (!isTeleportAvailable(frontPos))
                {
                    tr.position = backPos;
                }
                else if (!isTeleportAvailable(backPos))
                {
                    tr.position = frontPos;
                }
                else // 앞 뒤로 순간이동할 수 있는 경우
                {
                    if (isFront)
                    {
                        tr.position = frontPos;
                    }
                    else
                    {
                        tr.position = backPos;
                    }
                }

                tr.LookAt(target.transform);
            }
        }

        private bool isTeleportAvailable(Vector3 targetPos)
        {
            int layerMask = 1 << StaticData.Constants.WALL_LAYER;
            // The ray runs past the spot by the owner's own radius, so a spot with a wall just
            // beyond it, closer than that radius, still counts as blocked.
            return !Physics.Raycast(tr.position, targetPos - tr.position, Vector3.Distance(targetPos, tr.position) + player.radius, layerMask);
        }

        public override void Remove(float dt)
        {
        }

        public override void Update(float dt)
        {
        }
    }
}
