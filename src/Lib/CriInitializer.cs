/*
 * A setup step that does no work itself and reports done once CriWareInitializer.IsInitialized()
 * returns true.
 */
using UnityEngine;

namespace Lib
{
    public class CriInitializer : MonoBehaviour, ISetupSystemData
    {
        public void Init()
        {
            //初期化をここで敢えてやらない
        }

        public bool IsInitEnd()
        {
            if (!CriWareInitializer.IsInitialized())
            {
                return false;
            }

            return true;
        }
    }
}
