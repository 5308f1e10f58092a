/*
 * Tracks a zero-based page index over an item count. It keeps the previous and next buttons'
 * interactable state in step with that index and refreshes the page labels. On each page move that
 * stays in range, it raises indexChangedEvent with the new index. SetCount must run first, because
 * it computes the page total that NextPage compares against.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MyPager : MonoBehaviour {
	public Button btnPrev;
    public Button btnNext;

    public Text txtPageNum;
    public Text txtPageInfo;

    private int mCount;
    private int mNumPerPage;

    private int totalPageCount;
    private int currPageIndex;

    public IndexChangedEvent indexChangedEvent;
    void Start () {
		
	}

    /// <summary>
    /// Resets to the first page. UpdateStatus runs before the next-button check because it computes
    /// totalPageCount: for example, 45 items at 20 per page gives ceil(2.25) = 3 pages and the
    /// label 1/3. No event is raised here.
    /// </summary>
    public void SetCount(int count,int numPerPage){
        mCount = count;
        mNumPerPage = numPerPage;
        currPageIndex = 0;
        UpdateStatus ();
        btnPrev.interactable = false;
        btnNext.interactable = totalPageCount > 1;
    }

    public void PrevPage(){
        
        btnNext.interactable = true;
        currPageIndex--;
        // Reaching page 0 disables previous. Stepping below 0 clamps back and returns without
        // refreshing or raising the event.
        if (currPageIndex <= 0) {
            btnPrev.interactable = false;
        }
        if (currPageIndex < 0) {
            currPageIndex = 0;
            return;
        }
        UpdateStatus ();
        if(indexChangedEvent!=null)
        indexChangedEvent.Invoke (currPageIndex);
    }

    public void NextPage(){
        
        btnPrev.interactable = true;
        currPageIndex++;
        // The last page disables next. Stepping past it clamps back to the last index and returns
        // silently.
        if (currPageIndex == totalPageCount - 1) {
            btnNext.interactable = false;
        }
        if (currPageIndex >= totalPageCount) {
            currPageIndex = totalPageCount - 1;
            return;
        }
        UpdateStatus ();
        if(indexChangedEvent!=null)
        indexChangedEvent.Invoke (currPageIndex);
    }

    public void OnEnable(){
        
    }

    public void OnDisable(){
        
    }

    void UpdateStatus(){
        totalPageCount = Mathf.CeilToInt (mCount * 1f / mNumPerPage);
        if (txtPageNum != null)
            txtPageNum.text = (currPageIndex+1).ToString () + "/" + Mathf.Max (1, totalPageCount).ToString ();

        if (txtPageInfo != null)
            txtPageInfo.text = "共" + mCount + "个";
    }
}

[System.Serializable]
public class IndexChangedEvent :UnityEvent<int>{}
