/*
 * Creates one PetSetContents child per pet set in static data, passing it the localized name, pets
 * and bonus stats.
 */
using UnityEngine;
using StaticData;

public class PetSetListController : MonoBehaviour
{
    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private GameObject petSetPrefab;
    [SerializeField]
    private GameObject help;

	void Start ()
    {
        foreach (PetSet setData in SingletonMonoBehaviour<StaticDataManager>.Instance.petSetData.PetSetDataList)
        {
            GameObject go = GameObject.Instantiate(this.petSetPrefab) as GameObject;
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            go.GetComponent<PetSetContents>().Init(setData.Name.Localize(), setData.PetList, setData.SetStatus);
        }

        // Reposition runs once, after every child has been parented, so the grid lays them all
        // out.
        this.grid.Reposition();
	}

    public void ShowHelp()
    {
        this.help.SetActive(true);
    }
}
