/*
 * Shows or hides a list of objects based on the current character's awakening state and power.
 * While enabled it subscribes to the character's power updates, and it applies the current power
 * at once so the objects are correct as soon as they appear.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPowerUpdateHandler : MonoBehaviour
{
    [SerializeField]
    private int power;
    [SerializeField]
    private InequalityType setActiveTrue;

    enum InequalityType
    {
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
    }

    [SerializeField]
    private List<GameObject> activeList;

    void OnEnable()
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpdated += playerPowerUpdated;
        playerPowerUpdated((int)SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.power);
    }

    void OnDisable()
    {
        SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.powerUpdated -= playerPowerUpdated;
    }

    private void playerPowerUpdated(int updatedPower)
    {
        bool isSetActiveTrue = false;
        
        // Super-awakened characters always hide the objects, and characters that are not awakened
        // always show them. Only awakened characters are compared: a threshold of 5000 with
        // GreaterThanOrEqual shows the objects at power 5000 and hides them at 4999.
        if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isSuperAwakened)
        {
            isSetActiveTrue = false;
        }
        else if (SingletonMonoBehaviour<PlayerManager>.Instance.currentCharacterInfo.isAwakened)
        {
            if(setActiveTrue == InequalityType.GreaterThan)
            {
                isSetActiveTrue = updatedPower > power;
            }
            else if(setActiveTrue == InequalityType.GreaterThanOrEqual)
            {
                isSetActiveTrue = updatedPower >= power;
            }
            else if(setActiveTrue == InequalityType.LessThan)
            {
                isSetActiveTrue = updatedPower < power;
            }
            else if (setActiveTrue == InequalityType.LessThanOrEqual)
            {
                isSetActiveTrue = updatedPower <= power;
            }
        }
        else
        {
            isSetActiveTrue = true;
        }

        foreach (var active in activeList)
        {
            active.SetActive(isSetActiveTrue);
        }
    }

}
