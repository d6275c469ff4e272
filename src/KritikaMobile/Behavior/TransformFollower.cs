/*
 * Keeps a follower on a target each Update: it faces the target's forward, or from lookAt toward
 * the target, jumps to the target's position, then turns by a local forward and shifts by a local
 * offset in those turned axes. Follow sets the transforms and runs Update at once.
 */
using UnityEngine;

namespace KritikaMobile.Behavior {
  public class TransformFollower {
    private Transform lookAt;
    private Vector3 localPosition;
    private Vector3 localForward;

    private Transform target;
    private Transform follower;

    /// <summary>
    /// Call Follow first; the two Apply steps use the follower without a check.
    /// </summary>
    public void Update()
    {
      FollowRotation();
      FollowPosition();
      ApplyLocalForward();
      ApplyLocalPosition();
    }

    /// <summary> 位置与目标一样 </summary>
    void FollowPosition() {
      if (target && follower) {
        follower.position = target.position;
      }
    }

    /// <summary> 旋转 </summary>
    void FollowRotation() {
      if (!target || !follower) {
        return;
      }

      if (lookAt) {
        // With lookAt set, the follower faces along the horizontal line from lookAt to the target.
        follower.forward = (target.position - lookAt.position).WithY(0f);
      } else {
        follower.forward = target.forward;
      }
    }

    void ApplyLocalPosition() {
      // Uses the rotation set by ApplyLocalForward, so an offset of (0, 0, 1) lands one unit along
      // the final forward.
      var offset = follower.TransformDirection(localPosition);
      follower.position += offset;
    }

    void ApplyLocalForward() {
      // (0, 0, 1) keeps the current forward; (1, 0, 0) turns to the current right.
      var dir = follower.TransformDirection(localForward);
      follower.forward = dir;
    }

    public void Follow(Transform target, Transform follower, Transform lookAt, Vector3 localPosition, Vector3 localForward) {
      if (follower && target) {
        this.target = target;
        this.follower = follower;
        this.localPosition = localPosition;
        this.lookAt = lookAt;
        this.localForward = localForward;
        Update();
      }
    }
  }
}
