using UnityEngine;
using UnityEngine.UI;

public class ScreenNew : MonoBehaviour {
    public MovieTexture movie;//播放视频
    public Transform mv;
    // Use this for initialization
    void Start () {
        // Shows the movie on the RawImage and keeps it playing on repeat.
        mv.GetComponent<RawImage>().texture = movie;
        movie.Play();//播放
        movie.loop = true;//循环
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
