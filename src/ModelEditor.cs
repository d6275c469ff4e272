/*
 * Unity component holding inspector-set references to a character, its mesh, a skeleton transform,
 * an animation object and two weapons. It also holds an animation list, an EffectEditor link, loop
 * and position flags, and private play, pause and timing state.
 */
using UnityEngine;
using System.Collections;



public class ModelEditor : MonoBehaviour
{
    public GameObject character;
    public GameObject characterMesh;
    public int currentAnimationIndex = -1;
    
    public Transform bip01;
    public GameObject animationObject;
    public bool fixPosition = false;
    public bool loopAnimation = true;
    
    public GameObject weapon1;
    public GameObject weapon2;

    /// <summary>
    /// ArrayList is untyped, so elements must be cast when read.
    /// </summary>
    public ArrayList aniList = new ArrayList();
    
    public EffectEditor effect = null;

    private bool playing = false;
    private double lastStartTime = 0;
    private bool paused = false;
    private double pauseStartTime = 0;
    private string currentAnimation = null;
    private float cur = 0;
    
    /// <summary>
    /// Readable from anywhere but assignable only inside this class.
    /// </summary>
    public float TotalFrame { get; private set; }
}
