/*
 * Sends target around a looping DOTween path through five fixed waypoints and spins each wheel
 * every frame.
 */
using UnityEngine;
using DG.Tweening;

public class CarMove : MonoBehaviour {
    public Transform target;
    public PathType pathType;

    public Vector3 [] waypoints = new Vector3[]
    {
        new Vector3(-185.2343f, -330.83f, -224.1614f),
        new Vector3(-83.2f, -330.83f, -87.4f),
        new Vector3(0.3f, -330.83f, -76.8f),
        new Vector3(105.7f, -330.83f, -76.5f),
        new Vector3(227.3f, -330.83f, -242.9f)
    };
    public GameObject [] Wheels;
    // Use this for initialization
    void Start ()
    {
        // Each lap takes 80 seconds; SetOptions(true) closes the path back to the first waypoint,
        // and SetLookAt(0.001f) turns target to face slightly ahead along the path.
        var pathtween = target.DOPath (waypoints, 80, pathType).SetOptions (true).SetLookAt (0.001f);
        // Linear ease keeps the speed constant, and -1 loops repeat without end.
        pathtween.SetEase (Ease.Linear).SetLoops (-1);
	}
	
	// Update is called once per frame
	void Update ()
    {
        foreach (GameObject wheel in Wheels)
        {
            // Wheels turn about the right axis on the object named Bugatti and about the down axis
            // on any other object, at one degree per second.
            if (transform.name == "Bugatti")
            {
                wheel.transform.Rotate(Vector3.right, 1 * Time.deltaTime);
            }
            else
            {
                wheel.transform.Rotate(Vector3.down, 1 * Time.deltaTime);
            }
        }
    }
}
