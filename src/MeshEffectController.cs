using UnityEngine;

/// <summary>
/// Start and Update are Unity messages; Unity calls Update once per frame after Start.
/// </summary>
public class MeshEffectController : MonoBehaviour
{
	
    // Use this for initialization
    void Start()
    {
	    
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
}
