/*
 * On first use, finds an active T in the scene and caches it; Instance is null when none exists.
 */
using UnityEngine;

public class MonoSingletonBase<T> : MonoBehaviour where  T:MonoBehaviour{
   
    private static T instance;
    
    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = (T)FindObjectOfType(typeof(T));
            return instance;
        }
    }
}
