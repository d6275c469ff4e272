/*
 * Builds and lays out the per-item action buttons and info modules of an item info popup. Init
 * runs once and instantiates every prefab in buttonList under buttonPanel and every prefab in
 * modules under this object, keeping only instances that carry an IPopupItemInfoModule. SetItem
 * then asks each kept module whether it applies to the given SlotData. Modules that answer false
 * are hidden. Enabled non-tooltip modules are stacked downward from buttonStartPosY, so hidden
 * ones leave no gap. Start and SetItem both call Init, and the initialized flag makes whichever
 * runs second do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using Lobby.Inventory;

public class PopupItemInfo : MonoBehaviour
{
    [System.Serializable]
    public abstract class IPopupItemInfoModule : MonoBehaviour
    {
        public Vector2 size;
        public ModuleType moduleType;
        private UISoundController soundController;

        /// <summary>
        /// Returns true when this module should be shown for the slot; subclasses also cache the
        /// slot here for their later click handling.
        /// </summary>
        public abstract bool Init(SlotData itemSlot);

        public enum ModuleType : int {
            Button,
            Tooltip,
        }

        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }

        public virtual void Enable()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Adds a UISoundController on first use and reuses it afterwards, so repeated clicks do
        /// not pile up components.
        /// </summary>
        protected void PlaySound(string prefabName)
        {
            if (soundController == null)
            {
                soundController = gameObject.AddComponent<UISoundController>();
            }

            soundController.prefabName = prefabName;
            soundController.Play();
        }
    }

    public GameObject buttonPanel;								// 버튼 담당 오브젝트
    public List<GameObject> buttonList;							// 버튼 프리팹 리스트
    public List<GameObject> modules;							// 버튼 외 모듈 프리팹 리스트
    public float buttonStartPosY = 200f;						// 버튼이 시작되는 Y 위치
    public float moduleStartPosY;								// 모듈이 시작되는 Y 위치

    private SlotData slotData;
    private List<IPopupItemInfoModule> moduleInstance = new List<IPopupItemInfoModule>();
    private bool initialized = false;

    private void Init()
    {
        // The flag is set before the loops, so a second call from Start or SetItem never
        // duplicates the instances.
        if (initialized) return;
        initialized = true;

        // 줄의 너비가 200px 정도니 하드코딩한다
        // 순서대로 보이도록함
        float y = buttonStartPosY;
        int count = 0;
        foreach (GameObject prefab in buttonList)
        {
            GameObject instance = GameObject.Instantiate(prefab) as GameObject;
            // Prefabs without a module component are destroyed at once and never enter
            // moduleInstance, so SetItem only sees real modules; moduleInstance holds buttons
            // first, then the other modules, in list order.
            IPopupItemInfoModule module = instance.GetComponent<IPopupItemInfoModule>();
            if (module == null)
            {
                DestroyImmediate(instance);
                continue;
            }
            moduleInstance.Add(module);
            instance.transform.parent = buttonPanel.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = new Vector3(0, y, 0);
            instance.transform.localRotation = Quaternion.identity;
            instance.SetActive(true);
            // Each button sits directly below the previous one: with buttonStartPosY 200 and two
            // buttons of height 60 they land at 200 and 140.
            y -= module.size.y;
            count++;
        }

        // 모듈들
        foreach (GameObject prefab in modules)
        {
            GameObject instance = GameObject.Instantiate(prefab) as GameObject;
            IPopupItemInfoModule module = instance.GetComponent<IPopupItemInfoModule>();
            if (module == null)
            {
                DestroyImmediate(instance);
                continue;
            }
            moduleInstance.Add(module);
            instance.transform.parent = transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = new Vector3(0, moduleStartPosY, 0);
            instance.transform.localRotation = Quaternion.identity;
            instance.SetActive(true);
            // moduleStartPosY itself is lowered, so the field ends up holding the y just below the
            // last module.
            moduleStartPosY -= module.size.y;
        }
    }

    void Start()
    {
        Init();
    }

    public void SetItem(SlotData _slotData)
    {
        Init();
        // A null slot hides the whole popup rather than clearing the modules.
        if (_slotData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        slotData = _slotData;
        // The layout restarts at buttonStartPosY for every item, and the modules from the modules
        // list share this column with the buttons unless they are tooltips.
        float y = buttonStartPosY;

        foreach (IPopupItemInfoModule module in moduleInstance)
        {
            if (!module.Init(slotData))
            {
                module.Disable();
            }
            else
            {
                module.Enable();
                
                // 툴팁인 경우엔 스킵~
                if (module.moduleType == IPopupItemInfoModule.ModuleType.Tooltip) continue;

                // Only y is replaced; x and z keep what Init set. Example: heights 60, 60, 40 with
                // the first module disabled put the other two at 200 and 140, since a disabled
                // module subtracts nothing.
                Vector3 tPos = module.transform.localPosition;
                tPos.y = y;
                module.transform.localPosition = tPos;
                y -= module.size.y;
            }
        }
    }

    void RearrangeButtonPosition()
    {
    }
}
