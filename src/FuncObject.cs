/*
 * A trigger object that, on its first trigger contact, builds a StatusGiver for HP, MP or both
 * from funcType, isRate and value, gives it under a key built from its instance id, then destroys
 * its GameObject.
 */
using UnityEngine;

/// <summary>
/// 使用すると回復するオブジェクトの処理。
/// </summary>
public class FuncObject : MonoBehaviour
{
    public enum FuncType
    {
        Restore_HP,
        Restore_MP,
        Restore_HPMP,
    }
    public FuncType funcType;
    public bool isRate;
    public float value;

    /// <summary>
    /// Blocks a second use when another collider enters before Destroy takes effect, since Unity
    /// defers Destroy to the end of the frame.
    /// </summary>
    private bool isUsed = false;

    private void OnTriggerEnter(Collider other)
    {
        if (isUsed)
        {
            return;
        }
        Use();
    }

    private void Use()
    {
        isUsed = true;
        switch (funcType)
        {
            case FuncType.Restore_HP:
                {
                    StatusGiver giver = new StatusGiver(ObjectBase.StatusType.HP, isRate, value);
                    giver.Give("Func_" + this.GetInstanceID());
                }
                break;

            case FuncType.Restore_MP:
                {
                    StatusGiver giver = new StatusGiver(ObjectBase.StatusType.MP, isRate, value);
                    giver.Give("Func_" + this.GetInstanceID());
                }
                break;

            case FuncType.Restore_HPMP:
                {
                    StatusGiver giver = new StatusGiver(ObjectBase.StatusType.HPMP, isRate, value);
                    giver.Give("Func_" + this.GetInstanceID());
                }
                break;

            // An undefined funcType gives nothing, but the object is still destroyed.
            default:
                break;
        }
        Destroy(this.gameObject);
    }
}
