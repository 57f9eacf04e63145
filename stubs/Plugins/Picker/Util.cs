// Replacement for the Picker plug-in's helper that makes items under a parent; see README.md.
using UnityEngine;

namespace Picker
{
    public static class Util
    {
        public static GameObject Instantiate(GameObject prefab, Transform parent)
        {
            return Object.Instantiate(prefab, parent);
        }
    }
}
