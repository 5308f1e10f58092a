using UnityEngine;

public class LineChange : MonoBehaviour {

    public Transform scroll;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public void LastLinePage()
    {
        // Jumps straight to the scrollbar's 0 end instead of stepping one page. NextLinePage jumps
        // to the 1 end.
        scroll.GetComponent<UnityEngine.UI.Scrollbar>().value = 0;
    }

    public void NextLinePage()
    {
        scroll.GetComponent<UnityEngine.UI.Scrollbar>().value = 1;

    }
}
