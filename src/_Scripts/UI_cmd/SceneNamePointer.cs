/*
 * Shows the full scene title in a popup while the pointer is over this element, and hides the
 * popup when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SceneNamePointer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    public Transform sceneTitle;
    public Transform allSceneName;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void OnPointerEnter(PointerEventData eventData)
    {
        string str = sceneTitle.GetComponent<UnityEngine.UI.Text>().text;
        // An empty title leaves the popup as it was, so nothing appears on hover.
        if (!string.IsNullOrEmpty(str))
        {
            allSceneName.gameObject.SetActive(true);
            // The text is written to the first grandchild of allSceneName.
            allSceneName.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = sceneTitle.GetComponent<UnityEngine.UI.Text>().text;
        }
    }


    public void OnPointerExit(PointerEventData eventData)
    {

        allSceneName.gameObject.SetActive(false);
    }
}
