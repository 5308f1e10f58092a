/*
 * Instance holds the type-T component of the most recently enabled object and resets to default
 * whenever one is disabled. Overrides of OnEnable or OnDisable must call base.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour
{
    protected static T instance;
    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public virtual void OnEnable()
    {
        instance = this.GetComponent<T>();
    }

    public virtual void OnDisable() { instance = default(T); }
}
