/*
 * Unity component declaring nothing beyond an empty public constructor.
 */
using UnityEngine;




public class ParticleController : MonoBehaviour
{
    public ParticleController()
    {
    }
}
