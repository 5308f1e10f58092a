using UnityEngine;
using UnityEngine.EventSystems;

// The start scene (scenes are not written): one object per controller of the first scene.
public static class StartScene
{
    public static void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 1f, -10f);
        cam.AddComponent<Camera>();
    }
}
