/*
 * Groups the effects built from one EffectsData for an owner object and runs them as a unit. Add
 * creates and stores them, then marks the container enabled. Update keeps it enabled while any
 * effect reports it is still running. The other methods pass each call on to every stored effect.
 */
using UnityEngine;
using StaticData;

public class EffectContainer
{
    private bool enabled = false;              // 在更新

    public bool Enabled
    {
        get { return enabled; }
    }

    private BetterList<SingleEffect> effectList;

    public EffectContainer()
    {
        effectList = new BetterList<SingleEffect>();
    }

    public void Add(GameObject owner, EffectsData effectData, float spdFactor)
    {
        if (owner == null)
        {
            return;
        }
        foreach (Effect i in effectData.List)
        {
            // The factory can return null for an entry; such entries are skipped, so the list may
            // be shorter than effectData.List.
            SingleEffect effect = EffectFactory.CreateEffect(owner, i, spdFactor);
            if (effect != null)
            {
                effectList.Add(effect);
            }
        }
        // Set even when no effect was created; the next Update over an empty list clears it.
        enabled = true;
    }

    public void ResetAndPlay(GameObject owner, float spdFactor)
    {
        if (owner == null)
        {
            return;
        }
        foreach (SingleEffect effect in effectList)
        {
            // Does not set enabled itself; only Add and Update change it.
            effect.ResetAndPlay(owner, spdFactor);
        }
    }

    public void Update(float dt)
    {
        bool isAllStop = true;
        for (int i = 0; i < effectList.size; i++)
        {
            SingleEffect effect = effectList[i];
            if (effect.Update(dt))
            {
                isAllStop = false;
            }
        }
        // With three effects returning false, true, false, the container stays enabled.
        enabled = isAllStop ? false : true;
    }

    public void LateUpdate()
    {
        for (int i = 0; i < effectList.size; i++)
        {
            SingleEffect effect = effectList[i];
            effect.LateUpdate();
        }
    }

    public void Stop()
    {
        foreach (SingleEffect effect in effectList)
        {
            effect.Stop();
        }
    }   
    

    public void ChangeAction()
    {
        foreach (SingleEffect effect in effectList)
        {
            effect.ChangeAction();
        }
    }
}
