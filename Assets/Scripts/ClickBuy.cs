/*
 * Handles a shop button that charges wupingvalue from the money saved in PlayerPrefs. It shows one
 * of two panels depending on whether the purchase went through.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClickBuy : MonoBehaviour
{
    public Text mymoney;
    public int wupingvalue;
    public GameObject notenough;
    public GameObject enough;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // PlayerPrefs.GetInt returns 0 when no money key has been saved yet.
        int money = PlayerPrefs.GetInt("money");
        if (money < wupingvalue)         //金钱不够
        {
            notenough.SetActive(true);
        }
        else         //金钱够
        {
            // Money is deducted only when the balance covers the price, so the stored value never
            // goes negative here.
            money -= wupingvalue;
            PlayerPrefs.SetInt("money", money);
            mymoney.text = money.ToString(); //设置
            enough.SetActive(true);
        }
        
    }
}
