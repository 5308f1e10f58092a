/*
 * Each frame, drops destroyed entries from the rectify list. It then sets isOpen true only when at
 * least one entry remains and the RectiIsOn component on rectiPos reports open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GetRectiSwitch : MonoBehaviour {

    public Transform rectiPos;
    

    public List<Transform> rectify; //外面的矫正器
    

    public bool isOpen;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (rectify.Count > 0)
        {
            for (int i = 0; i < rectify.Count; i++)
            {
                // The null comparison also catches destroyed Unity objects, and stepping i back
                // after RemoveAt keeps the next element from being skipped.
                if (rectify[i] == null)
                {
                    rectify.RemoveAt(i);
                    i--;
                }
            }
        }
       
            // rectiPos must carry a RectiIsOn component, which is looked up again every frame.
            if (rectify.Count != 0&& rectiPos.GetComponent<RectiIsOn>().isOpen)
            {
                    isOpen = true;
            }
            else
            {
                isOpen = false;
            }

    }
    public void CheckRectify()
    {
    }
}
