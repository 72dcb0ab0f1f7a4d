/*
 * Handles a button that shows one panel and hides three others. This gives tab-style switching
 * where only the chosen panel stays visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickFu : MonoBehaviour
{
    public GameObject see;
    public GameObject nosee1;
    public GameObject nosee2;
    public GameObject nosee3;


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
        nosee3.SetActive(false);
    }
}
