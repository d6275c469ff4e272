/*
 * Shows descBox when this object gets an OnClick message through its required collider; Hide turns
 * it off again.
 */
using UnityEngine;

//DescBox 켜고 끄는 공통 기능
[RequireComponent(typeof(BoxCollider))]
public class DescBoxController : MonoBehaviour
{
    public GameObject descBox;

    private void OnClick()
    {
        this.descBox.SetActive(true);
    }

    public void Hide()
    {
        this.descBox.SetActive(false);
    }
}
