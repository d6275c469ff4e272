using UnityEngine;

/// <summary>
/// Holds no state. Init is an empty override of the singleton hook.
/// </summary>
public class TeamArenaManager : SingletonMonoBehaviour<TeamArenaManager> {

    public override void Init()
    {
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
