using UnityEngine;

public class WarnBtn : MonoBehaviour {

    public Transform oldWarn;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Hidden by zero scale rather than SetActive, so this Update keeps running and can show
        // the object again.
        if (oldWarn.gameObject.activeInHierarchy == true)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
	}
}
