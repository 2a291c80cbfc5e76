/*
 * Builds a workout picker and a per-day history of saved workouts on a Unity canvas. At start it
 * lays out exercise buttons from a bundled JSON text asset, reads the saved table from disk into
 * wods, then draws one history row per saved day. Saving joins the selected exercises into a
 * comma-separated string keyed by today's date, writes the whole table back to disk and redraws
 * the history. Clicking a history row opens a popup that splits that string back into one button
 * per exercise.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

public class main_wod : MonoBehaviour {
    public main_calendario script_calendario;

    public GameObject contenedor;
    public GameObject contenedor_menu;
    public GameObject contenedor_popup;

    public GameObject popup_opciones;

    /// <summary>
    /// Maps a date string (DateTime.ToString of a midnight date) to a comma-separated exercise
    /// list; it is filled by Load and guardar_wod_hoy and read by the popup and history views.
    /// </summary>
    public Hashtable wods = new Hashtable();

    private void Start() {
        Debug.Log("Application.persistentDataPath:" + Application.persistentDataPath);
        //json
        pintar_ejercicios_disponibles();
        // Load must run before pintar_wod_guardados, which sizes and fills the history from wods.
        Load();
        pintar_wod_guardados();
    }
    public void b_ver_wod(string key) {
        Debug.Log("b_ver_wod:" + key + " value:" + wods[key]);
        string value = (string)wods[key];
        string[] parts = value.Split(',');
        foreach (Transform child in contenedor_popup.transform) {
            Destroy(child.gameObject);
        }
        RectTransform rt = contenedor_popup.GetComponent<RectTransform>();
        // Integer division gives the number of full five-wide rows; 27 parts gives 5*100+100 =
        // 600, while 12 parts gives 300 and is raised to the 560 minimum.
        int height = (parts.Length / 5)*100+100;
        if (height < 560) { height = 560; }
        rt.sizeDelta = new Vector2(1843, height);
        for (int i = 0; i < parts.Length; i++) {
            GameObject go = Instantiate(Resources.Load("b-workout")) as GameObject;
            go.name = "b-workout" + i;
            go.transform.parent = contenedor_popup.transform;
            go.transform.FindChild("ejercicio").GetComponent<Text>().text = parts[i];
            posicionar_boton(go, i);
        }
        popup_opciones.GetComponent<Animator>().Play("repeticiones");
    }
    public void b_ver_wod2(string key) {
        Debug.Log("b_ver_wod2:" + key + " value:" + wods[key]);
        string value = (string)wods[key];
        string[] parts = value.Split(',');
        foreach (Transform child in contenedor_popup.transform) {
            Destroy(child.gameObject);
        }
        RectTransform rt = contenedor_popup.GetComponent<RectTransform>();
        // Three buttons per row at 166 units apart; 7 parts gives 2*166+300 = 632, and anything
        // under 560 is raised to 560.
        int height = (parts.Length / 3)*166+300;
        if (height < 560) { height = 560; }
        rt.sizeDelta = new Vector2(1843, height);
        for (int i = 0; i < parts.Length; i++) {
            GameObject go = Instantiate(Resources.Load("b-workout")) as GameObject;
            go.name = "b-workout" + i;
            go.transform.parent = contenedor_popup.transform;
            go.transform.FindChild("ejercicio").GetComponent<Text>().text = parts[i];
            // The total is passed so the last button can be placed differently from the rest of
            // its row.
            posicionar_boton2(go, i, parts.Length);
        }
        popup_opciones.GetComponent<Animator>().Play("repeticiones");
    }
    public void b_guardar_wod() {
        string ejercicios = string.Empty;
        // An exercise counts as selected when its "falsete" child is active in the hierarchy; each
        // selected text is added with a trailing comma.
        foreach (Transform child in contenedor.transform) {
            GameObject falsete = child.FindChild("falsete").gameObject;
            if (falsete.activeInHierarchy) {
                Debug.Log(child.FindChild("ejercicio").GetComponent<Text>().text);
                ejercicios += child.FindChild("ejercicio").GetComponent<Text>().text + ",";
            }
        }
        // Nothing selected means nothing is saved and today's entry is left as it was.
        if (ejercicios.Length == 0) { return; }
        ejercicios = ejercicios.Substring(0, ejercicios.Length - 1);
        guardar_wod_hoy(ejercicios);
    }
    public void guardar_wod_hoy(string ejercicios) {
        // Taking the Date part fixes the time to midnight, so every save on the same day yields
        // the same key.
        string hoy = DateTime.Now.Date.ToString();
        script_calendario.marcar_hoy();
        // Only one entry is kept per day: a second save today replaces the first.
        if (wods.ContainsKey(hoy)) {
            Debug.Log("HOY EXISTE");
            wods.Remove(hoy);
            wods.Add(hoy, ejercicios);
        } else {
            wods.Add(hoy, ejercicios);
        }
        Save();
        pintar_wod_guardados();
    }

    public void Save() {
        Debug.Log("Application.persistentDataPath:" + Application.persistentDataPath);
        // Application.persistentDataPath is a string, so if you wanted you can put that into debug.log if you want to know where save games are located
        FileStream file = File.Create(Application.persistentDataPath + "/wod.txt"); //you can call it anything you want
        BinaryWriter bw = new BinaryWriter(file);
        // Layout is an Int32 count followed by key and value string pairs, the same order Load
        // reads them back.
        bw.Write(wods.Count);
        foreach (DictionaryEntry de in wods) {
            bw.Write(de.Key.ToString());
            // Null values are stored as empty strings so every entry writes two strings.
            bw.Write(de.Value == null ? string.Empty : de.Value.ToString());
        }
        bw.Close();
    }

    public void Load() {
        if (File.Exists(Application.persistentDataPath + "/wod.txt")) {
            FileStream file = File.Open(Application.persistentDataPath + "/wod.txt", FileMode.Open);
            BinaryReader br = new BinaryReader(file);
            Hashtable loaded = new Hashtable();
            try {
                int count = br.ReadInt32();
                for (int i = 0; i < count; i++) {
                    string key = br.ReadString();
                    string value = br.ReadString();
                    loaded[key] = value;
                }
                // The loaded table replaces wods only after every entry has been read; on a
                // truncated or malformed file the caught exception leaves the existing table untouched.
                wods = loaded;
            } catch (IOException) {
            } catch (FormatException) {
            } finally {
                br.Close();
            }
        }
    }
    private void pintar_wod_guardados() {
        Debug.Log("pintar_wod_guardados");
        foreach (Transform child in contenedor_menu.transform) {
            Destroy(child.gameObject);
        }

        RectTransform rt = contenedor_menu.GetComponent<RectTransform>();
        // Each row takes 160 units; 5 saved days gives 900, raised to the 960 minimum, while 6
        // gives 1060.
        int height = wods.Count * 160+100;
        if (height < 960) { height = 960; }
        rt.sizeDelta = new Vector2(915, height);

        string[] ordenados = new string[wods.Count];
        int z = 0;
        foreach (DictionaryEntry de in wods) {
            ordenados[z] = de.Key.ToString();
            z++;
        }
        // Keys are sorted as the dates they name and then reversed, so the newest comes first.
        Array.Sort(ordenados, (x, y) => DateTime.Parse(x).CompareTo(DateTime.Parse(y)));
        Array.Reverse(ordenados);

        for (int i = 0; i < ordenados.Length; i++) {
            GameObject go = Instantiate(Resources.Load("wod_guardado")) as GameObject;
            go.name = "wod_guardado_" + i;
            go.transform.SetParent(contenedor_menu.transform);

            string fecha = ordenados[i];

            Button boton = go.transform.FindChild("Text").GetComponent<Button>();
            // fecha is declared inside the loop body, so each listener captures its own key rather
            // than the last one.
            boton.onClick.AddListener(() => {
                b_ver_wod2(fecha);
            });

            string[] date = fecha.Split(' ');
            // Only the text before the first space is shown, which drops the midnight time when
            // the culture's date format separates date and time with a space.
            go.transform.FindChild("FECHA").GetComponent<Text>().text = date[0];

            int newY = (-120 - (i * 160));
            RectTransform rt2 = go.GetComponent<RectTransform>();
            rt2.localPosition = new Vector3(134.8f, newY, 0f);
            go.transform.localScale = new Vector3(0.5398198f, 0.5398198f, 0.5398198f);
        }
    }
    private void pintar_ejercicios_disponibles() {
        // The asset must hold a JSON list whose elements are strings; each element's str becomes
        // one button.
        TextAsset targetFile = Resources.Load<TextAsset>("wod_ejercicios");
        string jsonString = targetFile.text;
        var json = new JSONObject(jsonString, -2, false, false);
        int i = 0;
        foreach (JSONObject obj in json.list) {
            GameObject go = Instantiate(Resources.Load("b-workout")) as GameObject;
            go.name = "b-workout" + i;
            go.transform.SetParent(contenedor.transform);
            go.transform.FindChild("ejercicio").GetComponent<Text>().text = obj.str;
            posicionar_boton(go, i);
            i++;
        }
    }
    private void posicionar_boton(GameObject go, int i) {
        // Buttons fill rows of five at fixed x positions; i = 7 gives column 2 (x 0) and row 1 (y
        // -100-100 = -200).
        int module = i % 5;
        int newX = 0;
        if (module == 0) {
            newX = -700;
        } else if (module == 1) {
            newX = -350;
        } else if (module == 2) {
            newX = 0;
        } else if (module == 3) {
            newX = 350;
        } else if (module == 4) {
            newX = 700;
        }

        int newY = (-100 - ((i / 5) * 100));

        go.transform.localPosition = new Vector3(newX, newY, 0f);
        go.transform.localScale = new Vector3(0.8192706f, 0.8192706f, 0.8192706f);
    }
    private void posicionar_boton2(GameObject go, int i, int total) {
        int module = i % 3;
        int newX = 0;
        // The last button, when it starts a row or is second in one, is centred at x 0; otherwise
        // it keeps the column position used by the others.
        if (i == (total-1)) {
            if (module == 0) {
                newX = 0;
            } else if (module == 1) {
                newX = 0;
            } else if (module == 2) {
                newX = 600;
            }
        } else {
            if (module == 0) {
                newX = -600;
            } else if (module == 1) {
                newX = 0;
            } else if (module == 2) {
                newX = 600;
            }
        }
        

        // i = 4 of 5 is the last button in column 1, so it lands at x 0, y -166-166 = -332.
        int newY = (-166 - ((i / 3) * 166));

        go.transform.localPosition = new Vector3(newX, newY, 0f);
        go.transform.localScale = new Vector3(1.365451f, 1.365451f, 1.365451f);
    }

}
