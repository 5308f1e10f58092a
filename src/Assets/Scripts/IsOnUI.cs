using UnityEngine;
using UnityEngine.EventSystems;
public class IsOnUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// isOnUI is false while the pointer is over this element and true once it leaves.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SingletonMonoBehaviour<DrawHelper>.Instance.isOnUI = true;
    }
}
