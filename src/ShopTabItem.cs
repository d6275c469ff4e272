using UnityEngine;

/// <summary>
/// Shop tab item.
/// </summary>
public class ShopTabItem : MonoBehaviour
{
    #region delegates

    #endregion

    #region constants

    #endregion

    #region public_members
    public GameObject IconNew;
    public GameObject IconSale;
	#endregion

	#region private_members

    #endregion
    #region properties

    #endregion

    #region constructors

    #endregion
    
    #region mono_behaviours

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion

    #region publics

    #endregion

	#region privates

	#endregion
}
