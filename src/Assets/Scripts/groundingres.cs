/*
 * Holds a grounding-resistance tester and its display. MoveIns stores the object tagged
 * groundingres under a left-click raycast, and AppearGround writes a random whole number from 0 to
 * 99 followed by Ω.
 */
using UnityEngine;

public class groundingres : MonoBehaviour
{

    public Transform groundingRess;
    public Transform groundingDisplay;
    bool isMove;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    private void MoveIns()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.gameObject.CompareTag("groundingres"))
                {
                    groundingRess = hit.collider.transform;
                }
            }
        }
    }
    private void AppearGround()
    {
        groundingDisplay.GetComponent<UnityEngine.UI.Text>().text = Random.Range(0, 100) + "Ω";
    }
}
