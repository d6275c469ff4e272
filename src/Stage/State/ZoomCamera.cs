/*
 * Asks the owner's PlayerCamera, if it has one, to zoom to the data's distance and height over its
 * time, tagged with the action id; Remove and Update do nothing, so the zoom is not undone here.
 */
using UnityEngine;

namespace Stage.State
{
    public class ZoomCamera : IState
    {
        private StaticData.ZoomCamera zoomCamera;
        
        public ZoomCamera(GameObject owner, string actionId, StaticData.StateBase stateData) : base(owner, actionId, stateData)
        {
            zoomCamera = stateData as StaticData.ZoomCamera;
        }

        public override void Add()
        {
            if (Owner.GetComponent<PlayerCamera>() != null)
            {
                Owner.GetComponent<PlayerCamera>().Zoom(zoomCamera.Distance, zoomCamera.Height, zoomCamera.Time, actionId);
            }
        }

        public override void Remove(float dt)
        {
        }

        public override void Update(float dt)
        {
        }
    }
}
