/*
 * Declares an empty MonoBehaviour together with two serializable IVo data classes, TVo and TVo2,
 * which return their label and thumbnail strings and null for prefab and sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TestJson : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}



[System.Serializable]
class TVo:IVo
{
    public string title;
    public string thumb = "缩略图";
    public List<TVo2> theList;

    /// <summary>
    /// Replaces theList with four TVo2 entries built from 0 to 3.
    /// </summary>
    public void Init()
    {
        theList = new List<TVo2>();
        theList.Add(new TVo2(0));
        theList.Add(new TVo2(1));
        theList.Add(new TVo2(2));
        theList.Add(new TVo2(3));
    }


    public string GetLabel()
    {
        return title;
    }

    public string GetThumb()
    {
        return thumb;
    }

    public GameObject GetPrefab()
    {
        return null;
    }


    public Sprite GetThumbSprite()
    {
        return null;
    }
}

[System.Serializable]
class TVo2:IVo
{
    public string label = "testLabel";
    public string thumb = "测试缩略图";

    /// <summary>
    /// Leaves label and thumb at their field defaults.
    /// </summary>
    public TVo2() { }
    
    /// <summary>
    /// Appends num to both defaults; for example, TVo2(2) has the label testLabel2.
    /// </summary>
    public TVo2(int num)
    {
        label += num.ToString();
        thumb += num.ToString();
    }
    public string GetLabel()
    {
        return label;
    }

    public string GetThumb()
    {
        return thumb;
    }

    public GameObject GetPrefab()
    {
        return null;
    }


    public Sprite GetThumbSprite()
    {
        return null;
    }
}
