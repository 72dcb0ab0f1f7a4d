/*
 * Handles a button that shows one panel and hides two others, so only the chosen panel is left
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickZhu : MonoBehaviour
{
    public GameObject see;
    public GameObject nosee1;
    public GameObject nosee2;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        see.SetActive(true);
        nosee1.SetActive(false);
        nosee2.SetActive(false);
    }
}
