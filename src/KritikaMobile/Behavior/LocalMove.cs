/*
 * Three small behaviours. AppearAction starts the "StartAction" action on an actor's own
 * ActionController. LinearLocalMove steps an object toward a point in an origin transform's local
 * space on each Update, so the goal moves with the origin. PlayerStandAction sends the
 * start-action message with "Stand".
 */
using UnityEngine;

namespace KritikaMobile.Behavior {
  public class AppearAction{    

    private const string actionId = "StartAction";

    public static void Action(GameObject actor) {
      if (actor) {
        // Only the actor's own ActionController is used, not one in its children.
        var actionController = actor.GetComponent<ActionController>();
        if (actionController != null) {
          actionController.StartAction(MessageData.Data("action", actionId));
        }
      }
    }
  }

  public class LinearLocalMove {
    private Vector3 localPosition;
    private Vector3 dest;
    private float speed;
    private Transform origin;
    private Transform obj;
    private CharacterController characterController;

    public LinearLocalMove(Transform origin, Transform objSrc, Vector3 dest, float speed) {
      this.origin = origin;
      this.obj = objSrc;
      this.dest = dest;
      this.speed = speed;
      characterController = objSrc.GetComponent<CharacterController>();
      if (origin && objSrc) {
        // The start position is stored relative to origin; if either transform is missing it stays
        // at zero.
        localPosition = origin.InverseTransformPoint(objSrc.position);
      }
    }

    /// <summary>
    /// Returns false once origin or object is gone, so the caller can stop calling it.
    /// </summary>
    public bool Update(float dt) {
      if (!origin || !obj) {
        return (false);
      }

      // Each step moves speed × dt toward dest and snaps on arrival, e.g. 5 units left at speed 2
      // and dt 0.5 moves 1; with 0.3 left it lands exactly. Speed 0 or below jumps there at once.
      if (speed > 0) {
        Vector3 offset = dest - localPosition;
        var lenth = speed * dt * offset.normalized;
        if (offset.magnitude < lenth.magnitude) {
          localPosition += offset;
        } else {
          localPosition += lenth;
        }
      } else {
        localPosition = dest;
      }
      var destWorldPosition = origin.TransformPoint(localPosition);
      // The gap is flattened with ToXZ, so height differences are not applied; a
      // CharacterController moves with collision when present.
      var dir = (destWorldPosition - obj.position).ToXZ();
      if (characterController) {
        characterController.Move(dir);
      } else {
        obj.position += dir;
      }
      return (true);
    }
  }

  public class PlayerStandAction {
    private const string actionId = "Stand";

    /// <summary> 设置角色状态 </summary>
    public void Action(GameObject player) {
      if (player) {
        player.QuietSendMessage(MessageConstants.START_ACTION, MessageData.Data("action", actionId)) ;
      }
    }
  }
}
