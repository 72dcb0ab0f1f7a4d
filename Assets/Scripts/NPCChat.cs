/*
 * Lets the player start an NPC's Fungus dialogue with E while standing in the NPC's trigger. It
 * shows an on-screen prompt while the player is inside. When the dialogue block starts, the next
 * plot entry is unlocked through the PlotManager found at Start.
 */
using Fungus;
using UnityEngine;

public class NPCChat : MonoBehaviour {
    public string NPC_name;
    PlotManager plot;
    bool talk;

    private void Start() {
        // FindObjectsOfTypeAll also returns inactive objects, so a PlotManager on a hidden panel
        // is still found.
        PlotManager[] plots = Resources.FindObjectsOfTypeAll<PlotManager>();
        talk = false;
        if(plots.Length > 0) {
            plot = plots[0];
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.CompareTag("Player")) {
            talk = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if(other.gameObject.CompareTag("Player")) {
            talk = false;
        }
    }

    private void Update() {
        if(talk && Input.GetKeyDown(KeyCode.E)) {
            Flowchart fc = GameObject.Find("Flowchart").GetComponent<Flowchart>();
            if(fc.HasBlock(NPC_name)) {
                bool started = fc.ExecuteBlock(NPC_name);
                // ExecuteBlock can refuse, for example when the block is already running, so
                // unlocking happens only when the block really started.
                if(started && fc.FindBlock(NPC_name).State == ExecutionState.Executing) {
                    // Sequence plus one is passed on as the plot id to unlock. For example, a
                    // Sequence of 2 unlocks plot 3.
                    int sequence = fc.GetIntegerVariable("Sequence");
                    sequence += 1;
                    plot.WriteText(sequence);
                }
            }
        }
    }

    private void OnGUI() {
        if(talk) {
            Vector3 worldPosition = transform.position + new Vector3(0, 4, 2);
            Vector2 position = Camera.main.WorldToScreenPoint(worldPosition);
            // WorldToScreenPoint measures y from the bottom of the screen, while GUI measures it
            // from the top, so y is flipped.
            position = new Vector2(position.x, Screen.height - position.y);
            GUIStyle guiStyle = new GUIStyle {
                alignment = TextAnchor.MiddleCenter,
                clipping = TextClipping.Overflow,
                stretchHeight = true,
                stretchWidth = true,
                fontSize = 20
            };
            // A zero-size rect with overflow clipping and middle-center alignment centres the
            // prompt on the projected point.
            GUI.Label(new Rect(position.x, position.y, 0, 0), "按E对话 ", guiStyle);
        }
    }
}
