/*
 * Opens two doors while a Player-tagged collider is inside this trigger and closes them when it
 * leaves, by setting the IsOpen bool on both obj and obj1 Animators.
 */
using UnityEngine;

public class Door : MonoBehaviour {

    public GameObject obj;
    public GameObject obj1;
    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    /// <summary>
    /// 进入碰撞体
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            obj.GetComponent<Animator>().SetBool("IsOpen", true);
            obj1.GetComponent<Animator>().SetBool("IsOpen", true);
        }
    }
    /// <summary>
    /// Mirrors OnTriggerEnter, so the two doors always share one open state.
    /// </summary>
    public void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            obj.GetComponent<Animator>().SetBool("IsOpen", false);
            obj1.GetComponent<Animator>().SetBool("IsOpen", false);
        }
    }
}
