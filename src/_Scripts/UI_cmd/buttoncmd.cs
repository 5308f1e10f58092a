/*
 * A list button that shows a name and, when clicked, selects its stored target in DrawHelper and
 * then centres the view through VRController.
 */
using UnityEngine;

public class buttoncmd : MonoBehaviour {
    public Transform currFocusBuild;
    // Use this for initialization
    void Start () {
        
      

    }

    public void SetData(string str, Transform currFocus)
    {

        // Needs a child named Text directly under this button.
        transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text =str;
        currFocusBuild = currFocus;
    }

    public void FocusBuild()
    {
        // With no stored target, the click does nothing.
        if (currFocusBuild != null)
        {
            SingletonMonoBehaviour<DrawHelper>.Instance.CurrBuildComSelected = currFocusBuild.gameObject;
            SingletonMonoBehaviour<VRController>.Instance.CenterToProp();
        }
    }
	
	
}
