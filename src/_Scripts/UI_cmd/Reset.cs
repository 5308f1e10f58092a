using UnityEngine;

public class Reset : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ResetM()
    {
        // Hides this object first, then calls ResetMat on the Line singleton.
        this.gameObject.SetActive(false);
        SingletonMonoBehaviour<Line>.Instance.ResetMat();
    }
}
