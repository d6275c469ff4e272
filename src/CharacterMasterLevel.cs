/*
 * Renders a master level badge. OnSetData caches the level, hides all earlier marks and writes the
 * title and level labels; ShowMark then picks background and icon sprites by level range. Up to
 * three first marks are shown, and from level 2000 on, up to three second marks as well. Their
 * positions come from the iconPos and iconPosSecond tables, chosen by how many marks are shown.
 * From 2800 on a wing object appears, and from 3600 on the first mark is drawn at a higher depth.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMasterLevel : MonoBehaviour
{	
	public List<UISprite> gradeIconSprite;
	public List<UISprite> gradeBGSpriteList;
	public List<UISprite> gradeIconSpriteSecond;
	public GameObject objectWing;
	public UILabel Label_Level;
	public UILabel Label_Title;
	public GameObject bgGameObject;

	/// <summary>
	/// Last level drawn, starting at 0. OnSetData skips redrawing when the same level arrives
	/// again, so a change to showFlag takes effect only with a new level.
	/// </summary>
	private int masterLevel;

	public bool showFlag = true;


	/// <summary>
	/// Rows are chosen by firstMarkIndex (the number of marks minus one) and columns by mark index.
	/// The fourth entry in the first row is used for the single mark from level 4400 on.
	/// </summary>
	public static Vector3[][] iconPos =
	{
		new Vector3[]{new Vector3 ( 0f, 11f, 0f ), new Vector3( 0f, 0f, 0f ), new Vector3( 0f, 0f, 0f ), new Vector3( 0f, 2f, 0f )},
		new Vector3[]{new Vector3 ( -7f, 11f, 0f ), new Vector3( 7f, 11f, 0f ), new Vector3( 0f, 0f, 0f )},
		new Vector3[]{new Vector3 ( 0f, 12f, 0f ), new Vector3( -9f, 8f, 0f ), new Vector3( 9f, 8f, 0f )}
	}; 

	/// <summary>
	/// Rows are chosen by secondMarkIndex minus one, so row 2 holds the positions for three second
	/// marks.
	/// </summary>
	public static Vector3[][] iconPosSecond =
	{
		new Vector3[]{new Vector3 ( 0f, 11f, 0f ), new Vector3( 0f, 0f, 0f ), new Vector3( 0f, 0f, 0f )},
		new Vector3[]{new Vector3 ( -7f, 11f, 0f ), new Vector3( 7f, 11f, 0f ), new Vector3( 0f, 0f, 0f )},
		new Vector3[]{new Vector3 ( 0f, 8f, 0f ), new Vector3( -9f, 12f, 0f ), new Vector3( 9f, 12f, 0f )}
	}; 

	public void OnSetData (string title , int level)
	{
		// A level of 0 or less hides the whole badge and returns without touching the marks.
		this.gameObject.SetActive ( level > 0 );
		
		if ( level <= 0 || level == masterLevel )
		{
			return;	
		}
		
		// Hiding every mark first matters because ShowMark only activates marks. Calling ShowMark
		// directly leaves marks from an earlier level visible.
		foreach ( var icon in gradeIconSprite )
		{
			icon.gameObject.SetActive ( false );
		}

		foreach ( var icon in gradeIconSpriteSecond )
		{
			icon.gameObject.SetActive ( false );
		}
		if(!showFlag) { bgGameObject.SetActive(false); }
		if(objectWing!=null) { objectWing.SetActive(false); }
		 
		masterLevel = level;
		if(Label_Title != null && !string.IsNullOrEmpty(title)) {
			Label_Title.text = title;
		}

		if ( Label_Level != null )
		{
			Label_Level.text = level.ToString();
		}
		
		ShowMark ( level );
	}

	public void ShowMark ( int level )
	{
		// Needs at least two background sprites and three sprites in each mark list, since the
		// indexes below reach those slots. Otherwise nothing changes.
		if(gradeBGSpriteList == null || gradeBGSpriteList.Count < 2 || 
		   gradeIconSprite == null || gradeIconSprite.Count < 3 ||
		   gradeIconSpriteSecond == null || gradeIconSpriteSecond.Count < 3
		)
		{
			return;
		}

		int firstMarkIndex = 0;		// 0~2  기본 이미지만 출력
		int secondMarkIndex = -1;	// 0~3 - 2번째 이미지 출력


		string firstMarkName = null;
		string secondMarkName = null;

		// Depth is reset on each call because the badge is reused, and levels of 3600 or more
		// raise it to 43.
		gradeIconSprite[0].gameObject.GetComponent<UIWidget>().depth  = 36;

		if ( level < 300 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_01";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_01";
			firstMarkName =  "icon_masterlv_01";
			// Below 1800, every 100 levels adds a mark, cycling through 1, 2 and 3. Level 450
			// gives 4 % 3 = 1, so two marks appear at iconPos[1][0] and iconPos[1][1].
			firstMarkIndex = (level / 100) % 3;
		}
		else if ( level < 600 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_02";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_02";
			firstMarkName = "icon_masterlv_02";
			firstMarkIndex = (level / 100) % 3;


		}
		else if ( level < 900 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_03";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_03";
			firstMarkName = "icon_masterlv_03";
			firstMarkIndex = (level / 100) % 3;
		}
		else if ( level < 1200 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_04";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_04";
			firstMarkName = "icon_masterlv_03";
			firstMarkIndex = (level / 100) % 3;
		}
		else if ( level < 1500 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_05";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_05";
			firstMarkName = "icon_masterlv_04";
			firstMarkIndex = (level / 100) % 3;
		}
		else if ( level < 1800 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_06";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_06";
			firstMarkName = "icon_masterlv_05";
			firstMarkIndex = (level / 100) % 3;
		}
		else if ( level < 1900 )
		{
			// From 1800 on, firstMarkIndex stays 0, so a single first mark is shown.
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_07";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_07";
			firstMarkName = "icon_masterlv_06";
		}
		else if ( level < 2000 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_07";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_07";
			firstMarkName = "icon_masterlv_07";
		}
		else if ( level < 2400 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_08";
			secondMarkName = "icon_masterlv_02";
			// secondMarkIndex cycles 0–3 every 100 levels, and the number of second marks equals
			// it. Level 2300 gives 23 % 4 = 3 marks at iconPosSecond[2]; level 2000 gives none.
			secondMarkIndex = (level / 100) % 4;
		}
		else if ( level < 2800 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_09";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
		}
		else if ( level < 3200 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_08";
			secondMarkName = "icon_masterlv_02";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
		}
		else if ( level < 3600 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_09";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
		}
		else if ( level < 4000 )
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_11";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
			gradeIconSprite[0].gameObject.GetComponent<UIWidget>().depth  = 43;
		}
		else if(level < 4400) {
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_12";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
			gradeIconSprite[0].gameObject.GetComponent<UIWidget>().depth  = 43;
		}
		else if(level >= 4400 && level < 4800) {
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_13";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
			gradeIconSprite[0].gameObject.GetComponent<UIWidget>().depth  = 43;
		}
		else
		{
			gradeBGSpriteList[0].spriteName =  "bg_masterlv_08";
			gradeBGSpriteList[1].spriteName = "bg_masterlv_08";
			firstMarkName = "icon_masterlv_14";
			secondMarkName = "icon_masterlv_03";
			secondMarkIndex = (level / 100) % 4;
			objectWing.SetActive( true );
			gradeIconSprite[0].gameObject.GetComponent<UIWidget>().depth  = 43;
		}

		
		// Shows firstMarkIndex + 1 marks, all with the same sprite.
		for(int index = 0; index <= firstMarkIndex; ++index)
		{
			gradeIconSprite[index].gameObject.SetActive( true );
			gradeIconSprite[index].gameObject.transform.localPosition = iconPos[firstMarkIndex][level >= 4400 ? 3 : index];
			gradeIconSprite[index].spriteName = firstMarkName;
			gradeIconSprite[index].MakePixelPerfect();
		}
		
		if ( string.IsNullOrEmpty ( secondMarkName ) )
		{
			return;
		}
		
		// Runs secondMarkIndex times. With 0 the loop body never runs, so the row lookup at index
		// -1 is never reached.
		for(int index = 0; index <= secondMarkIndex - 1 ; ++index)
		{
			gradeIconSpriteSecond[index].gameObject.SetActive( true );
			gradeIconSpriteSecond[index].gameObject.transform.localPosition = iconPosSecond[secondMarkIndex - 1][index];
			gradeIconSpriteSecond[index].spriteName = secondMarkName;
			gradeIconSpriteSecond[index].MakePixelPerfect();
		}	
	}
}
