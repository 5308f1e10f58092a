// Stand-in for Standard Assets' FirstPersonController (project's global copy; asset not available here).
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    public MouseLook m_MouseLook = new MouseLook();
}
