using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class clock : MonoBehaviour {
    public Text ClockText;
    public Text ClockDateText;
    public Text ClockSecondsText;

    private System.DateTime dt;

    public void Update() {
        int d = System.DateTime.Now.Day;
        int m = System.DateTime.Now.Month;
        int y = System.DateTime.Now.Year;

        // Each DateTime.Now read is separate, so hour and minute may straddle a rollover.
        int h = System.DateTime.Now.Hour;
        int min = System.DateTime.Now.Minute;
        int s = System.DateTime.Now.Second;

        // Only minutes are padded: 9:05, not 09:05.
        if (min < 10) {
            ClockText.text = h + ":" + "0" + min;
        } else {
            ClockText.text = h + ":" + min;
        }
    }
}
