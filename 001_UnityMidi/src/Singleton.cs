/*
 * Gives lazy access to one T component: the first read with nothing stored creates an empty
 * GameObject, adds T to it and caches that component.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T s_instance;
    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject();
                go.AddComponent(typeof(T));
                s_instance = (T)go.GetComponent(typeof(T));
            }
            return s_instance;
        }
    }
}
