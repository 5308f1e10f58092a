/*
 * Opens a small picture-in-picture view of a device for the list item this script sits on.
 * CreateCameraAndObj first removes any earlier preview cameras. It then picks the "DD", "CIR" or
 * "PAD" branch from a substring of this object's name. Each branch spawns a camera far from the
 * scene, parents a copy of the matching device prefab in front of it, and sets the copy's texts to
 * an in-meeting state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CallerItem : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void CreateCameraAndObj()
    {
        // Destroy is deferred to the end of the frame, so the old cameras still exist while the
        // new one is built.
        DeleteCameras();
        string objName = gameObject.name;
      // The order of checks matters: a name containing both "DD" and "CIR" takes the DD branch. A
      // name matching none of them only deletes cameras.
      if(objName.Contains("DD"))
        {
            GameObject cameraPrefab =Resources.Load("OtherCamera") as GameObject;
            var cameraObj = Instantiate(cameraPrefab);
            // Placing the camera at (1000,1000,1000) keeps the device copy away from the main
            // scene. Depth 100 draws this camera above lower-depth cameras.
            cameraObj.transform.position = new Vector3(1000f, 1000f, 1000f);
            cameraObj.GetComponent<Camera>().depth = 100;
            // The viewport spans x 0.55–1.0 and y 0.55–1.0, which is the upper-right corner of the
            // screen.
            cameraObj.GetComponent<Camera>().rect=new Rect(0.55f,0.55f,0.45f,0.45f);
            GameObject ddPrefab = Resources.Load("0091_Cabine_DD_Copy") as GameObject;
            GameObject newDD = Instantiate(ddPrefab);
            newDD.transform.parent = cameraObj.transform;
            newDD.transform.localPosition = new Vector3(0f, -0.495f, 1.02f);
            newDD.transform.localRotation = Quaternion.Euler(60f, 180f, 0f);
            newDD.GetComponent<CallOfDD>().numberText.GetComponent<Text>().text = "会议中...";
            newDD.GetComponent<CallOfDD>().showText.GetComponent<Text>().text = string.Empty;
            // This needs at least two Text components under this item, in hierarchy order. Index 1
            // fills the meeting number and index 0 fills the meeting point.
            newDD.GetComponent<CallOfDD>().meetingNumberText.GetComponent<Text>().text = GetComponentsInChildren<Text>()[1].text;
            newDD.GetComponent<CallOfDD>().meetingPointText.GetComponent<Text>().text = GetComponentsInChildren<Text>()[0].text;
        }
      else  if (objName.Contains("CIR"))
        {
            GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
            var cameraObj = Instantiate(cameraPrefab);
            cameraObj.transform.position = new Vector3(1000f,1000f, 1000f);
            cameraObj.GetComponent<Camera>().depth = 100;
            // The viewport spans x 0.65–1.0 and y 0.35–1.0, a taller strip on the right side.
            cameraObj.GetComponent<Camera>().rect = new Rect(0.65f,0.35f, 0.35f,0.65f);
            GameObject cirPrefab = Resources.Load("0092_Cabine_MMI_Copy") as GameObject;
            GameObject newCir = Instantiate(cirPrefab);
            newCir.transform.parent = cameraObj.transform;
            newCir.transform.localPosition = new Vector3(0f, 0.01f, 0.28f);
            newCir.transform.localRotation = Quaternion.Euler(90f, 180f, 0f);
            newCir.GetComponent<CallOfCIR>().numberText.GetComponent<Text>().text = "会议中...";
            newCir.GetComponent<CallOfCIR>().showText.GetComponent<Text>().text = string.Empty;
            newCir.GetComponent<CallOfCIR>().meetingNumberText.GetComponent<Text>().text = GetComponentsInChildren<Text>()[1].text;
            newCir.GetComponent<CallOfCIR>().meetingPointText.GetComponent<Text>().text = GetComponentsInChildren<Text>()[0].text;

        }
        else if(objName.Contains("PAD"))
        {
            GameObject cameraPrefab = Resources.Load("OtherCamera") as GameObject;
            var cameraObj = Instantiate(cameraPrefab);
            cameraObj.transform.position = new Vector3(1000f, 1000f, 1000f);
            cameraObj.GetComponent<Camera>().depth = 100;
            cameraObj.GetComponent<Camera>().rect = new Rect(0.55f, 0.55f, 0.45f, 0.45f);
            GameObject padPrefab = Resources.Load("Copy_terminal_09_PAD") as GameObject;
            GameObject newPad = Instantiate(padPrefab);
            newPad.transform.parent = cameraObj.transform;
            newPad.transform.localPosition = new Vector3(0.018f, 0f, 0.123f);
            newPad.transform.localRotation = Quaternion.Euler(45f, 180f, 0f);
            newPad.GetComponent<CallofMeeting>().numberText.GetComponent<Text>().text = "会议中...";
            newPad.GetComponent<CallofMeeting>().showText.GetComponent<Text>().text = string.Empty;
            // The PAD copy does not copy this item's texts; it calls MeettingCall and then sets
            // isMeeting to true.
            newPad.GetComponent<CallofMeeting>().MeettingCall();
            newPad.GetComponent<CallofMeeting>().isMeeting = true;
            // This points the first child's canvas at the new camera.
            newPad.transform.GetChild(0).GetComponentInChildren<Canvas>().worldCamera=  cameraObj.GetComponent<Camera>();
        }

    }

    public void DeleteCameras()
    {
        // This only removes cameras if the "OtherCamera" prefab carries the tag of the same name.
        GameObject[] cameras =GameObject.FindGameObjectsWithTag("OtherCamera");
        if(cameras!=null)
        {
            for(int i = 0; i < cameras.Length; i++)
            {
                Destroy(cameras[i]);
            }
        }
    }
}
