using UnityEngine;
using DG.Tweening;

public class TrainDoMoveState : MonoBehaviour {

    public Transform startPoint;

    public Transform endPoint;

    // Use this for initialization
    void Start () {
        // The first run takes 10 s. Each later run restarts from startPoint and takes 20 s.
        transform.DOMove(endPoint.position, 10);

    }
	
	// Update is called once per frame
	void Update () {
        // Within 0.1 of the end the old tween is killed before the jump, so it cannot pull the
        // train back.
        if(Vector3.Distance(transform.position,endPoint.position) < 0.1f)
        {
            // Go back
            transform.DOKill();
            transform.position = startPoint.position;
            transform.DOMove(endPoint.position, 20);

        }
    }
}
