/*
 * Builds the collection table once in Start. It clears old rows, adds one row per body collection
 * level, lays them out in the grid and resets the parent scroll view. UpdateSelectedInfo re-marks
 * every row, and OnEnable runs it whenever the list is shown again.
 */
using UnityEngine;

[RequireComponent( typeof( UIGrid ) )]
public class AvatarCollectionListController : MonoBehaviour {
	public GameObject avatarCollectionButton;
	private UIGrid grid;
	
	private System.Collections.Generic.List<GameObject> contentsList = new System.Collections.Generic.List<GameObject>();
	
	private void Start()
	{
		// DestroyImmediate removes old rows at once, so Reposition below sees only the new ones.
		OnResetGrid ();
		
		grid = GetComponent< UIGrid >();
		
		if( grid == null )
		{
			throw new MissingComponentException( "UIGrid Not Found" );
		}

		contentsList = new System.Collections.Generic.List<GameObject>();
		 
		// Starts at 1 because SetData takes a 1-based level.
		for( int i = 1; i <= SingletonMonoBehaviour<StaticData.StaticDataManager>.Instance.avatarCollectionData[StaticData.ItemData.Equip.PartType.AVATAR_BODY.ToString()].CollectionStatusList.Count; i++ )
		{
			GameObject button = (GameObject)Instantiate( avatarCollectionButton );
			button.transform.parent = this.transform;
			button.transform.localScale = Vector3.one;

			button.GetComponent< AvatarCollectionListContents >().SetData(i);
			
			contentsList.Add( button );
		}
		
		grid.Reposition();

		// Requires the parent object to carry a UIScrollView.
		gameObject.transform.parent.GetComponent< UIScrollView >().ResetPosition();
	}
	
	private void OnResetGrid()
	{
		AvatarCollectionListContents[] gridArray = gameObject.GetComponentsInChildren< AvatarCollectionListContents >();
		
		foreach( AvatarCollectionListContents child in gridArray )
		{
			DestroyImmediate( child.gameObject );
		}
	}

	public void UpdateSelectedInfo()
	{
		// GetComponentsInChildren skips inactive rows by default, so only active rows are
		// refreshed.
		AvatarCollectionListContents[] gridArray = gameObject.GetComponentsInChildren< AvatarCollectionListContents >();
		
		foreach( AvatarCollectionListContents child in gridArray )
		{
			child.UpdateSelectedInfo();
		}
	}

	void OnEnable()
	{
		UpdateSelectedInfo ();
	}
}
