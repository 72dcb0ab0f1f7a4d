/*
 * Holds one plot entry's text and writes it into the scene's Content text when Click is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlotButton :MonoBehaviour {
    public string content;
    Text des;
    
    private void Start() {
        des = GameObject.Find("Content").GetComponent<Text>();
    }

    public void Click() {
        des.text = content;
    }
}
