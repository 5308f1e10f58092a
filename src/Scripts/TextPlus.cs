/*
 * Keeps a Text component translated. Awake caches the Text and subscribes Reflash to its
 * dirty-vertices callback, so each text change is re-run through CandETranslate, and OnEnable
 * refreshes once more.
 */
using UnityEngine;
using UnityEngine.UI;
public class TextPlus : MonoBehaviour
{
    Text txt;

    // Use this for initialization
    protected void Start()
    {
    }

    void BindAction()
    {
        if (txt == null)
        {
            return;
        }
        // Unregistering first stops Reflash being subscribed twice if BindAction runs again.
        txt.UnregisterDirtyVerticesCallback(Reflash);

        txt.RegisterDirtyVerticesCallback(Reflash);
    }

    /// <summary>
    /// 重新赋值文本翻译
    /// </summary>
    public void Reflash()
    {
        if (txt == null)
        {
            return;
        }

        string s = txt.text;

        if (LanguageController.Instance)
        {
            //翻译
            txt.text = LanguageController.Instance.CandETranslate(s);
        }
    }

    protected void OnEnable()
    {
        Reflash();
    }

    private void Awake()
    {
        txt = GetComponent<Text>();

        BindAction();
    }
}
