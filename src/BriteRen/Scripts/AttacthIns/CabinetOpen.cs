/*
 * Toggles a door between two local rotations with a 0.7-second DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class CabinetOpen : MonoBehaviour {

    public float doorOpen;
    public float doorClose;

    public float cabinetOpen;
    public float cabinetClose;

    public Transform door;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Starts true, so the first ToogleDoor call opens the door; each call flips it.
    /// </summary>
    bool close = true;
    public void ToogleDoor()
    {
        if (close)
        {
            door.DOLocalRotate(new Vector3(0, doorOpen, cabinetOpen), 0.7f);
        }
        else
        {
            door.transform.DOLocalRotate(new Vector3(0, doorClose, cabinetClose), 0.7f);
        }
        close = !close;
    }
}
