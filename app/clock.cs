using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class clock : MonoBehaviour {
    public Text ClockText;
    public Text ClockDateText;
    public Text ClockSecondsText;

    private System.DateTime dt;

    public void Update() {
        dt = System.DateTime.Now;
        // One read of the time, so hour and minute belong together.
        int h = dt.Hour;
        int min = dt.Minute;

        // Only minutes are padded: 9:05, not 09:05.
        if (min < 10) {
            ClockText.text = h + ":" + "0" + min;
        } else {
            ClockText.text = h + ":" + min;
        }
    }
}
