/*
 * Registers this object's Camera with GuiManager on Start and unregisters it on destroy, skipping
 * both when there is no GuiManager instance.
 */
using UnityEngine;

namespace Lib
{
    [RequireComponent(typeof(Camera))]
    public class CameraViewportUpdate : MonoBehaviour
    {
        void Start()
        {
            var manager = GuiManager.GetInstance();
            if (manager != null)
            {
                manager.RegisterGUICamera(GetComponent<Camera>());
            }
        }

        void OnDestroy()
        {
            var manager = GuiManager.GetInstance();
            if (manager != null)
            {
                manager.UnregisterGUICamera(GetComponent<Camera>());
            }
        }
    }
}
