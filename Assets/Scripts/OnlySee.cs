using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the dialog without closing anything else.
/// </summary>
public class OnlySee : MonoBehaviour
{
    public GameObject diag;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        diag.SetActive(true);
    }
}
