/*
 * Steps the object's yaw in 90-degree units counted from its starting heading.
 */
using UnityEngine;

public class TestRotation : MonoBehaviour {

    private float yaw;


    void Start()
    {
        yaw = transform.eulerAngles.y;
    }

    void Update()
    {
        
    }
    public void TestRotate(int dir)
    {
        yaw += 90 * dir;
        transform.YawTo(yaw);
    }
}
