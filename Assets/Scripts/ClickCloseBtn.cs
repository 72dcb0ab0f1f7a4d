using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides the given dialog when this button is clicked.
/// </summary>
public class ClickCloseBtn : MonoBehaviour
{
    public GameObject diag;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        diag.SetActive(false);
    }
}
