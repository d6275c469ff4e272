/*
 * An item slot that can also show a cash price: SetCash turns the icon and amount on, and
 * SetItemNull hides them again after the base clear.
 */
using UnityEngine;

public class CombineItemSlot : ItemSlot
{
    public UISprite cashIcon;
    public UILabel cashLabel;

    public void SetCash(int cash)
    {
        cashIcon.gameObject.SetActive(true);
        cashLabel.text = cash.ToString();
        cashLabel.gameObject.SetActive(true);
    }

    public override void SetItemNull()
    {
        base.SetItemNull();

        cashIcon.gameObject.SetActive(false);
        cashLabel.gameObject.SetActive(false);
    }
}
