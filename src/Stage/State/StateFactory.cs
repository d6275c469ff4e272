/*
 * Builds a state by delegating to the static data's CreateIState and turns a null result into a
 * NotImplementedException naming the data type, so callers never get null back.
 */
using System;

namespace Stage.State
{
    public static class StateFactory
    {
        public static IState Get(UnityEngine.GameObject gameObject, string actionId, StaticData.StateBase staticStateData)
        {
            IState state = staticStateData.CreateIState(gameObject, actionId);
            if (state == null)
            {
                throw new NotImplementedException("State Name : " + staticStateData.GetType().Name);
            }

            return state;
        }
    }
}
