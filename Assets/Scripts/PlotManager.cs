/*
 * Keeps the list of plot entries and their locked state, and mirrors it into a column of buttons.
 * ReadText loads entries from the saved file if one exists, otherwise from the bundled TextAsset.
 * WriteText unlocks an entry, rewrites the whole file and raises the changed flag. OnEnable
 * creates the buttons once and refreshes their labels whenever changed is set. Each line has the
 * form id,title,content,locked-or-other. Ids are expected to run from 1 to rows.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PlotManager : MonoBehaviour
{
    //剧情信息类
    public class PlotInfo {
        public int id;
        public string Title;
        public string Content;
        public bool isLocked;
    }

    /// <summary>
    /// Saved unlocks go to the player's data folder, which is writable in the editor and in a built
    /// game; ReadText reads them back from there.
    /// </summary>
    string path => Path.Combine(Application.persistentDataPath, "Plots.txt");

    [Header("线索文件")]
    public TextAsset plotsText;                             

    /// <summary>
    /// Entries are keyed by id. SetButtons, WriteText and getNext look them up as 1..rows, so ids
    /// must be contiguous and start at 1.
    /// </summary>
    Dictionary<int, PlotInfo> plotsDic = new Dictionary<int, PlotInfo>();

    int rows;                                               //有多少条线索
    /// <summary>
    /// This is set by ReadText and WriteText so that the next OnEnable refreshes the button texts.
    /// </summary>
    bool changed;
    GameObject[] plotButtons;
    bool created = false;
    public Text content;

    /// <summary>
    /// Loading in Awake makes the entries available before OnEnable builds the buttons.
    /// </summary>
    private void Awake() {
        if(plotsDic.Count == 0) {
            ReadText();
        }
    }

    private void OnEnable() {
        // Opening the panel clears the previously shown plot text.
        content.text = string.Empty;

        if(!created) {
            CreateButtons();
        }
        if(changed) {
            SetButtons();
        }
    }

    /// <summary>
    /// 读取线索文件
    /// </summary>
    public void ReadText() {
        if(plotsDic.Count > 0) {            //防止重复读取
            return;
        }
        // The split keeps an empty element after the final newline, which is why one is
        // subtracted. For example, "1,a,b,locked\n2,c,d,unlocked\n" gives 3 elements and 2 rows.
        string[] lines = (File.Exists(path) ? File.ReadAllText(path) : plotsText.text).Split('\n');
        rows = lines.Length - 1;
        for (int i = 0; i < rows; i++){            
            string[] words = lines[i].Split(',');
            PlotInfo plot = new PlotInfo();
            plot.id = int.Parse(words[0]);
            plot.Title = words[1];
            plot.Content = words[2];
            // Only the exact word "locked" locks an entry. Any other fourth field counts as
            // unlocked.
            if(words[3] == "locked") {
                plot.isLocked = true;
            }
            else {
                plot.isLocked = false;
            }
            // Dictionary.Add throws if two lines share an id.
            plotsDic.Add(plot.id, plot);
        }
        changed = true;
    }

    /// <summary>
    /// 创建线索按钮
    /// </summary>
    void CreateButtons() {
        plotButtons = new GameObject[rows];
        VerticalLayoutGroup vlg = GameObject.Find("VerticalLayoutPanel").GetComponent<VerticalLayoutGroup>();

        // The panel height is both paddings plus spacing and height for each button. For example,
        // padding 10+10 with 3 buttons of 30 and spacing 5 gives 20 + 3×35 = 125, and removing the
        // extra spacing leaves 120.
        float height = vlg.padding.top + vlg.padding.bottom;
        for (int i = 0; i < rows; i++){
            plotButtons[i] = Instantiate(Resources.Load("Prefabs/Button")) as GameObject;
            plotButtons[i].transform.SetParent(GameObject.Find("VerticalLayoutPanel").transform);
            height += vlg.spacing + plotButtons[i].GetComponent<RectTransform>().sizeDelta.y;        //增加panel的height
        }
        height -= vlg.spacing;           //减去最后一行多量的height
        // This sizes the panel to the computed height, anchored to its parent's bottom edge.
        vlg.GetComponent<RectTransform>().SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, height);

        created = true;

    }

    /// <summary>
    /// 设置按钮为对应的内容，用于存储的更改
    /// </summary>
    void SetButtons() {
        for (int i = 0; i < rows; i++){

            // Button index i shows the entry with id i + 1. Locked entries hide both their title
            // and their content behind "???".
            if(plotsDic[i + 1].isLocked) {
                plotButtons[i].GetComponentInChildren<Text>().text = "???";
                plotButtons[i].GetComponent<PlotButton>().content = "???";
            }
            else {
                plotButtons[i].GetComponentInChildren<Text>().text = plotsDic[i + 1].Title;
                plotButtons[i].GetComponent<PlotButton>().content = plotsDic[i + 1].Content;

            }
        }

        
        changed = false;
    }

    /// <summary>
    /// 向文件中写入内容
    /// </summary>
    /// <param name="id">所解锁线索的编号</param>
    public void WriteText(int id) {
        if(plotsDic.Count == 0) {
            ReadText();
        }

        // An entry that is already unlocked returns early, so the file is not rewritten and the
        // unlock popup is not shown again.
        if(!plotsDic[id].isLocked) {            //防止重复写入时间
            return;
        }

        plotsDic[id].isLocked = false;

        string newText = string.Empty;
        // Every entry is rewritten in id order, in the same comma format that ReadText parses,
        // with a trailing newline on each line.
        for(int i = 1; i <= rows; i++) {
            newText += plotsDic[i].id.ToString() + "," + plotsDic[i].Title + "," + plotsDic[i].Content + ",";
            if(plotsDic[i].isLocked) {
                newText += "locked\n";
            }
            else {
                newText += "unlocked\n";
            }
        }

        File.WriteAllText(path, newText, Encoding.UTF8);

        changed = true;

        // This shows the unlock popup on the scene's UIController.
        FindObjectOfType<UIController>().Unlock();
    }

    /// <summary>
    /// 获取第一条未解锁线索的位置
    /// </summary>
    /// <returns>未解锁线索的位置，全部解锁时为线索数</returns>
    public int getNext() {
        // The first locked entry gives its zero-based index. For example, if ids 1 and 2 are
        // unlocked and 3 is locked, the result is 2. When every entry is unlocked, the result
        // equals the entry count.
        ReadText();
        int next = 0;
        for (next=0; next < plotsDic.Count; next++){
            if(plotsDic[next+1].isLocked) {
                return next;
            }
        }

        return next;
    }
}
