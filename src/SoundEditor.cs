/*
 * Unity component declaring nothing beyond an empty public constructor.
 */
using UnityEngine;



public class SoundEditor : MonoBehaviour
{
    public SoundEditor()
    {
    }
}
