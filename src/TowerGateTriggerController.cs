/*
 * While armed, the first Player-tagged collider that enters or stays in the trigger disarms it and
 * sends Open to the parent gate, once per arming.
 */
using UnityEngine;

public class TowerGateTriggerController : MonoBehaviour
{
    public bool isOpen = false;

    void OnTriggerEnter(Collider triggerMaker)
    {
        TriggerGate(triggerMaker); 
    }

    void OnTriggerStay(Collider triggerMaker)
    {
        TriggerGate(triggerMaker); 
    }

    void TriggerGate(Collider triggerMaker)
    {
        if (triggerMaker.tag == "Player" && isOpen)
        {
            isOpen = false;
            transform.parent.SendMessage("Open");
        }
    }
}
