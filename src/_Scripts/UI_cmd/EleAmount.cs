using UnityEngine;
using UnityEngine.UI;

public class EleAmount : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Refreshes only while the parent is visible. The value comes from the grandparent's
        // EleInAmount, with "%" appended as is.
        if (transform.parent.gameObject.activeInHierarchy == true)
        {
            transform.GetComponent<Text>().text = transform.parent.parent.GetComponent<EleInAmount>().eleInAmount + "%";
        }
    }
}
