/*
 * Switches the assigned glow object off when this component wakes.
 */
using UnityEngine;

public class GlowController : MonoBehaviour 
{

    public GameObject 	glowMesh;
    	
    // Use this for initialization
    void Awake()
    {      
        // Skips an unassigned or destroyed object.
        if (glowMesh)
        {
            glowMesh.SetActive(false);
        }
    }
	
}
