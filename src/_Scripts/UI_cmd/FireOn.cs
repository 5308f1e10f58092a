/*
 * Grows the flame's particle size by 0.5 once per second while maxSize is above 0.1 and at most 3;
 * starting from 1 it reaches 3.5 after five steps and then stays there.
 */
using UnityEngine;

public class FireOn : MonoBehaviour {

    private float time = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        GrowFire();
    }

    void GrowFire()
    {

        time += Time.deltaTime;
        if (time > 1)
        {
            if (GetComponent<EllipsoidParticleEmitter>().maxSize <= 3 && GetComponent<EllipsoidParticleEmitter>().maxSize > 0.1)
            {
                GetComponent<EllipsoidParticleEmitter>().maxSize += 0.5f;
            }
            time = 0;
        }     
    }


}
