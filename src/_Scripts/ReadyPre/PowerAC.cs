/*
 * Models an AC breaker. Each frame, isOpen is true only when the linked main unit or UPS is on and
 * the breaker has been closed by hand. While VRController's learningPower is set, any device line
 * flagged attachEleA triggers a shock scene: the breaker reached through that line is rotated,
 * DrawHelper's person falls with a spark, and that breaker's manual state is toggled. The person
 * is hidden again five seconds later.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PowerAC : MonoBehaviour
{
    public List<MyCurveRenderer> lineDevA = new List<MyCurveRenderer>();//设备和AC电连接LIST
    public float rotateXOpen;
    public float rotateYOpen;
    public float rotateZOpen;

    [Space(3)]
    public float rotateXClose;
    public float rotateYClose;
    public float rotateZClose;

    /// <summary>
    /// Flipped by OpenOrClosePower and by the shock handling in Update, and read each frame to gate
    /// isOpen.
    /// </summary>
    private bool close;//手动空开状态
    public GameObject powerSource;//控制总机
    public GameObject powerUps;//控制UPS
    public bool isOpen;

    void Start()
    {

    }
    void Update()
    {

        if (powerSource.GetComponent<PowerSource>().isOpen || powerUps.GetComponent<PowerSource>().isOpen)//控制总机或UPS
        {
            if (close)//手动空开闭合
            {
                isOpen = true;
            }
            else
            {
                isOpen = false;
            }
        }
        else
        {

            isOpen = false;
        }



        // attachEleA is cleared after handling, so each flagged line triggers the scene once until
        // it is flagged again.
        for (int i = 0; i < lineDevA.Count; i++)
        {
            if (lineDevA.Count != 0&&lineDevA[i].attachEleA&&VRController.Instance.learningPower)
            {
                lineDevA[i].tranPower.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().transform.rotation = Quaternion.Euler(90, 0, 0);
                // The person is instantiated under personParent only the first time; later shocks
                // reuse it and reset its rotation.
                if (DrawHelper.Instance.personParent.childCount == 0)
                {
                    DrawHelper.Instance.people = Instantiate(DrawHelper.Instance.person.transform, DrawHelper.Instance.personParent);
                    Instantiate(DrawHelper.Instance.spark, DrawHelper.Instance.fallDownEffect).GetComponent<ParticleSystem>().Play();
                    FallDown();
                }
                else
                {
                    DrawHelper.Instance.people.gameObject.SetActive(true);
                    DrawHelper.Instance.spark.GetComponent<ParticleSystem>().Play();
                    DrawHelper.Instance.people.transform.localEulerAngles = new Vector3(0, 0, 0);
                    FallDown();
                }
                lineDevA[i].attachEleA = false;
                // The toggled breaker is the one found through the line's power end, which need
                // not be this PowerAC.
                lineDevA[i].tranPower.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().close = !lineDevA[i].tranPower.parent.GetComponent<lightAC>().switchAC.GetComponent<PowerAC>().close;
            }
        }

    }

    private void FallDown()
    {
        // Places the figure 1.5 units in front of this breaker's grandparent and 0.2 above it,
        // then tips it 90 degrees over one second.
        DrawHelper.Instance.people.transform.position = new Vector3(transform.parent.parent.position.x,
                                                      transform.parent.parent.position.y + 0.2F, transform.parent.parent.position.z)
                                                       + transform.parent.parent.forward * 1.5F;
        DrawHelper.Instance.people.transform.DOLocalRotate(new Vector3(90, 0, 0), 1, RotateMode.Fast);
        Invoke("DestroyPerson", 5);
    }

    private void DestroyPerson()
    {
        DrawHelper.Instance.people.gameObject.SetActive(false);
    }

    /// <summary>
    /// The pose is chosen from the state before the toggle: with close true the Close angles are
    /// applied and close then becomes false.
    /// </summary>
    public void OpenOrClosePower()
    {
        if (close)
        {
            transform.rotation = Quaternion.Euler(rotateXClose, rotateYClose, rotateZClose);
        }
        else
        {
            transform.rotation = Quaternion.Euler(rotateXOpen, rotateYOpen, rotateZOpen);


        }
        close = !close;
    }


    private void CheckUPSLineRight()
    {
    }
}
