/*
 * Lists accident warnings one row at a time under warnParent, with PrePage and NextPage stepping
 * between rows. ShowAllButton rebuilds up to 15 rows from the shared accident list and then
 * enables Update, which appends a row for each new accident and clears all rows when the list
 * empties. Each row is a copy of the warning prefab, filled through WarnCmd.
 */
using UnityEngine;

public class ShowCurrentWarning : MonoBehaviour
{

    private int n;
    /// <summary>
    /// Index of the only active row; PrePage and NextPage keep it in step with the visible child.
    /// </summary>
    public int page = 0;
    public Transform warning;
    public Transform warnParent;
    /// <summary>
    /// Stays false until ShowAllButton has built the rows, so Update adds nothing before that.
    /// </summary>
    public bool change;

    private int num, lastnum;
    // Use this for initialization
    void Start()
    {
    }
    public void ShowAllButton()
    {
        CGTools.DestroyAllChildren(warnParent.transform);
        page = 0;
        change = false;
        // lastnum takes the full count, not the capped one: with 20 accidents, 15 rows are built,
        // lastnum is 20, and a 21st accident adds a row for index 20.
        lastnum = SingletonMonoBehaviour<Accident>.Instance.listAccident.Count;
        num = SingletonMonoBehaviour<Accident>.Instance.listAccident.Count;
        if (num > 15)
        {
            num = 15;
        }

        for (int i = 0; i < num; i++)
        {
            AddChild(i, SingletonMonoBehaviour<Accident>.Instance.listAccident[i], warnParent);
        }
        change = true;
    }

    private void Update()
    {
        if (SingletonMonoBehaviour<Accident>.Instance.listAccident.Count == 0)
        {
            CGTools.DestroyAllChildren(warnParent.transform);
            page = 0;
        }
        if (change == true)
        {
            num = SingletonMonoBehaviour<Accident>.Instance.listAccident.Count;
            // If the count has dropped below lastnum, the loop adds nothing and lastnum simply
            // follows the count.
            if (num != lastnum)
            {
                for (int i = lastnum; i < num; i++)
                {
                    AddChild(i, SingletonMonoBehaviour<Accident>.Instance.listAccident[i], warnParent);
                }
                lastnum = num;
            }
        }
    }


    private void AddChild(int n, string ele, Transform parent)
    {

        Transform childTrans = Instantiate(warning);
        childTrans.transform.SetParent(warnParent);
        string amount = n + 1 + ("紧急告警");
        string warn = SingletonMonoBehaviour<Accident>.Instance.listAccident[n];
        string time = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString()
                + "   " + System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString();
        //将实例化出来的子物体的坐标和子物体的大小归零  
        childTrans.transform.position = Vector3.zero;
        // This local reset overrides the world position set just before it, leaving the row at the
        // parent's origin.
        childTrans.localPosition = Vector3.zero;

        //实例化物体后，有时会出现偏移位置或者形变，所以需要重置当前的大小和旋转  

        childTrans.gameObject.transform.localScale = new Vector3(1, 1, 1);

        childTrans.gameObject.transform.localRotation = Quaternion.identity;

        childTrans.GetComponent<WarnCmd>().SetData(amount, warn, time);

        // After each added row only child 0 stays active, which is the state the paging methods
        // start from.
        for (int o = 0; o < warnParent.childCount; o++)
        {
            if (warnParent.childCount == 1)
            {
                warnParent.GetChild(0).gameObject.SetActive(true);

            }
            else if (warnParent.childCount > 1)
            {
                if (o == 0)
                {
                    warnParent.GetChild(0).gameObject.SetActive(true);

                }
                else
                {

                    warnParent.GetChild(o).gameObject.SetActive(false);

                }

            }
        }

    }


    public void PrePage()
    {
        if (page >= 0)
        {
            if (page == 0)
            {
                return;
            }
            warnParent.transform.GetChild(page - 1).gameObject.SetActive(true);
            warnParent.transform.GetChild(page).gameObject.SetActive(false);
            page--;
        }
    }

    public void NextPage()
    {
        // With no rows, childCount - 1 is -1 and nothing happens; at the last row the method
        // returns early.
        if (page <= warnParent.childCount - 1)
        {
            if (page == warnParent.childCount - 1)
            {
                return;
            }
            warnParent.transform.GetChild(page).gameObject.SetActive(false);
            warnParent.transform.GetChild(page + 1).gameObject.SetActive(true);
            page++;
        }
    }

}
