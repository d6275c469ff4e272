/*
 * Places one class selection button in the shared characterList grid and labels it for the click
 * handler. Awake points its UIButtonMessage at the Panel_Create object. OnInit names it "Button_"
 * plus the class and sets its icon sprite and hot/new badges.
 */
using UnityEngine;

public class CharacterCreateSelectButton : MonoBehaviour
{
	public UISprite icon;
    public UISprite iconLock;
	public GameObject iconHot;
	public GameObject iconNew;
    public StaticData.ClassData.ClassType classType;

	private float gapx = 80f;
	private float gapy = -80f;
	private float column = 6f;

    void Awake()
    {
        GameObject sendGo = GameObject.Find("Panel_Create");
        this.gameObject.GetComponent<UIButtonMessage>().target = sendGo;
    }

    public void OnInit(string _classStr, int _index)
    {
        // column is a float, so the division is fractional and FloorToInt gives the row. For
        // example, index 7 lands at column 1, row 1, which is (80, -80).
        float posX = (_index % column) * gapx;
		float posY = (Mathf.FloorToInt ( _index / column ) * gapy);

        GameObject characterList = GameObject.Find("characterList");
        this.gameObject.transform.parent = characterList.transform;

        this.gameObject.transform.localPosition = new Vector3(posX, posY, 1f);
        this.gameObject.name = "Button_" + _classStr;
        this.gameObject.transform.localScale = Vector3.one;

        this.icon.gameObject.SetActive(true);
		this.icon.spriteName = "icon_" + _classStr.ToUpper();
		this.icon.MakePixelPerfect ();

		this.iconHot.SetActive ( _classStr == StaticData.Constants.CHARACTER_HOT );
		this.iconNew.SetActive ( _classStr == StaticData.Constants.CHARACTER_NEW );
    }
}
