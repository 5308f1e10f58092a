using UnityEngine;

public class InsView : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnFocused()
    {
        // The most recently focused instrument replaces any earlier parent.
        SingletonMonoBehaviour<DrawHelper>.Instance.insParent = transform;
    }
}
