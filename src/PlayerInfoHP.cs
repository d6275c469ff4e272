using UnityEngine;

/// <summary>
/// Has no behaviour and does not register with the panel.
/// </summary>
public class PlayerInfoHP : MonoBehaviour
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
