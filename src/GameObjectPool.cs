/*
 * Reuses instances of one prefab by keeping inactive copies on a stack under a root object. Init
 * must run first: it sets the prefab and root and creates the initial copies. Get pops a copy,
 * sends it the INIT message and activates it. Remove terminates any StateController on the object,
 * deactivates it and pushes it back for the next Get.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{
    Stack<GameObject> pool = new Stack<GameObject>();
    GameObject prefab;
    GameObject poolRoot;
    bool createWhenEmpty;

    public void Init(string name, GameObject prefab, int initialSize, GameObject parentGo, bool _createWhenEmpty)
    {
        this.poolRoot = parentGo;
        // The root is renamed to the pool name, even when the caller supplies it.
        this.poolRoot.name = name;
        this.createWhenEmpty = _createWhenEmpty;
        this.prefab = prefab;

        for (int i = 0; i < initialSize; ++i)
        {
            this.createObject();
        }
    }

    public void Init(string name, GameObject prefab, int initialSize)
    {
        // This overload makes a fresh root object and lets the pool grow on demand.
        this.Init(name, prefab, initialSize, new GameObject(), true);
    }

    public GameObject Get()
    {
        // On an empty stack, either one new copy is created and immediately popped, or null is
        // returned when growth is disabled.
        if (pool.Count <= 0)
        {
            if (createWhenEmpty)
            {
                createObject();
            }
            else
            {
                return null;
            }
        }

        GameObject result = pool.Pop();
        result.QuietSendMessage(MessageConstants.INIT);
        result.SetActive(true);
        return result;
    }

    public void Remove(GameObject go)
    {
        var controller = go.GetComponent<StateController>();

        if (controller)
        {
            controller.Terminate();
        }

        go.SetActive(false);
        pool.Push(go);
    }

    void createObject()
    {
        var go = GameObject.Instantiate(prefab) as GameObject;
        go.transform.parent = this.poolRoot.transform;
        go.SetActive(false);
        pool.Push(go);
    }
}
