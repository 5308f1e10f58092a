using UnityEngine;

public class TrainDoor1 : MonoBehaviour {

    public GameObject obj;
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
        // Only Player-tagged colliders count: entering opens the door, leaving closes it.
        if (other.CompareTag("Player"))
        {
            obj.GetComponent<Animator>().SetBool("IsOpen", true);
        }

    }
    //离开碰撞体
    public void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            obj.GetComponent<Animator>().SetBool("IsOpen", false);
        }
    }
}
