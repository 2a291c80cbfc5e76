using UnityEngine;
using System.Collections;
using System;

using System.IO;

public class main_calendario : MonoBehaviour {
	
	/// <summary>
	/// Cells ordered oldest first; the last cell is yesterday.
	/// </summary>
	public GameObject[] arr_dias;
	
	public Sprite dia_on;
	public Sprite dia_off;
	
	public UnityEngine.UI.Text t1;
	public UnityEngine.UI.Text t2;
	
	/// <summary>
	/// dias_cargados holds the days loaded from disk; dias_a_guardar holds the days that will be
	/// written back by Save.
	/// </summary>
	public Hashtable dias_cargados = new Hashtable();
	public Hashtable dias_a_guardar = new Hashtable();
	
	// Use this for initialization
	void Start () {

		Load();

		foreach (DictionaryEntry d in dias_cargados)
		{
		    Debug.Log ("CALENDARIOO:"+d.Key.ToString());
		}



		// Only yesterday and earlier are drawn and carried into dias_a_guardar, and only as far back
		// as arr_dias reaches. Older saved days drop out at the next Save.
		for (int i = 0; i < arr_dias.Length; i++)
		{
			// Keys are DateTime.ToString() of a midnight date, so they depend on the device
			// culture. Matching fails if the culture changes between runs.
			string dia_actual = System.DateTime.Now.AddDays(-(i+1)).Date.ToString();

			if (dias_cargados.ContainsKey (dia_actual))
			{
				// i counts back from yesterday, so i=0 fills the last cell.
				arr_dias [arr_dias.Length-(i + 1)].GetComponent<UnityEngine.UI.Image> ().sprite = dia_on;

				dias_a_guardar.Add(System.DateTime.Now.AddDays(-(i+1)).Date.ToString(),1);
			}
			else
			{
				arr_dias [arr_dias.Length-(i + 1)].GetComponent<UnityEngine.UI.Image> ().sprite = dia_off;
			}

			// Edge labels: i=15 is 16 days ago and i=27 is 28 days ago, written as day/month.
			// These need arr_dias to have at least 28 cells.
			if (i==15)
			{
				t2.text = System.DateTime.Now.AddDays(-(i+1)).Day.ToString()+"/";
				t2.text += System.DateTime.Now.AddDays(-(i+1)).Month.ToString();
			}
			if (i==27)
			{
				t1.text = System.DateTime.Now.AddDays(-(i+1)).Day.ToString()+"/";
				t1.text += System.DateTime.Now.AddDays(-(i+1)).Month.ToString();
			}
		}
	}

	public void marcar_hoy()
	{
		Debug.Log ("MARCAR HOY !!!!!!!!!!!!!!!!!!!");

		string hoy = System.DateTime.Now.Date.ToString();

		if (dias_a_guardar.ContainsKey (hoy))
		{
			Debug.Log("HOY EXISTE");
		}
		else 
		{
			// Today is kept only in dias_a_guardar, so it is not drawn until a later run.
			dias_a_guardar.Add (hoy, 1);

		}

		Save ();
	}

	public void Save () {
		Debug.Log("Application.persistentDataPath:" + Application.persistentDataPath);
		// File.CreateText overwrites the file, so dias_a_guardar has to hold every day that should
		// survive.
		StreamWriter file = File.CreateText(Application.persistentDataPath + "/progreso.txt");
		foreach (DictionaryEntry d in dias_a_guardar)
		{
			file.WriteLine(d.Key.ToString());
		}
		file.Close();
	}

	public void Load ()
	{
		if (File.Exists (Application.persistentDataPath + "/progreso.txt"))  
		{
			Hashtable cargado = new Hashtable ();
			foreach (string linea in File.ReadAllLines(Application.persistentDataPath + "/progreso.txt"))
			{
				// Skips blank and duplicate lines so that Hashtable.Add cannot throw.
				if (linea.Length > 0 && !cargado.ContainsKey (linea))
				{
					cargado.Add (linea, 1);
				}
			}
			dias_cargados = cargado;
		}
	}
}
