/*
 * Replays a falling-stone effect on a 12-second cycle. Update counts time and starts
 * ResetStonePos, which shows and places the stones, sets isFallen, waits 7 seconds and then hides
 * them through DisableStone, so the stones are visible about 7 of every 12 seconds. Start also
 * sets the controller's current scene type.
 */
using UnityEngine;
using System.Collections;

public class FallenStone : MonoBehaviour {

    public Transform stoneParent;
    public Transform smallStone;
    public Transform simpleStone;
    public Transform bigStone;
    public Vector3 origionPos;
    public  bool isFallen;
    public float time;
	void Start () {
        SingletonMonoBehaviour<VRController>.Instance.CurrScene3DType = BuildItemType.IronTower;
	}
	

	void Update () {
        time += Time.deltaTime;
        if (time > 12)
        {
            StartCoroutine(ResetStonePos());
            time=0;
        }
	}

    public IEnumerator ResetStonePos()
    {
        stoneParent.gameObject.SetActive(true);
        // The small and simple stones sit 5 units to either side of origionPos in x and 5 ahead in
        // z.
        smallStone.position = origionPos + new Vector3(-5, 0, 5);
        simpleStone.position = origionPos + new Vector3(5, 0, 5);
        bigStone.position = origionPos;
        stoneParent.position = origionPos;
        isFallen = true;
        yield return new WaitForSeconds(7f);       
        DisableStone();
    }

    public void DisableStone()
    {
        stoneParent.gameObject.SetActive(false);
        isFallen = false;
    }
}
