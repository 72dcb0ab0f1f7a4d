/*
 * Handles a button that shows one UI object and hides another, swapping between two screens with
 * each click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ClickMeum : MonoBehaviour
{
    public GameObject ui_see;
    public GameObject ui_nosee;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        ui_see.SetActive(true);
        ui_nosee.SetActive(false);
    }
}
