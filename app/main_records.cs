using UnityEngine;
using System;
using UnityEngine.UI;

public class main_records : MonoBehaviour {

	public GameObject[] arr_records;
	public string[] benchmarks;

	// Use this for initialization
	void Start () {
		cargar_records();
	}

	/// <summary>
	/// Returns true when the time should be saved as a new record. Lower is better. A stored 0
	/// counts as no record. A time of 0 or less never replaces an existing record. A name not in
	/// benchmarks always returns false.
	/// </summary>
	public bool comprobar_record(string benchmark_actual, float tiempo){
		if(Array.IndexOf(benchmarks, benchmark_actual) > -1) { //si realmente es un benchmark y no un record manual...
			if(PlayerPrefs.HasKey("BENCHMARK_"+benchmark_actual)){ //si ya tienes un record para este benchmark...
				float record_actual = PlayerPrefs.GetFloat("BENCHMARK_"+benchmark_actual);
				if(tiempo > 0f){
					if(tiempo < record_actual || record_actual == 0){ //y el tiempo actual es menor que tu record, entonces... PUEDES GUARDAR TU NUEVO RECORD!

						return true;
					}
				}
				return false;
			}else{ //si todavia no tienes un record...

				return true;
			}
		}
		return false;
	}

	public void borrar_record(Button b) {
		// The record key is built from the text of the row's NOMBRE child.
		string benchmark_actual = b.transform.parent.FindChild("NOMBRE").GetComponent<Text>().text;

		PlayerPrefs.DeleteKey("BENCHMARK_"+benchmark_actual);
		// formatear_tiempo(0) shows the row as "00:00:00".
		b.transform.parent.FindChild("Text").GetComponent<Text>().text = formatear_tiempo(0);

	}
	
	public void guardar_record (string benchmark_actual, float tiempo) {

		PlayerPrefs.SetFloat("BENCHMARK_"+benchmark_actual, tiempo);

		cargar_records();

	}

	public string get_record (string benchmark_actual) {
		float tiempo;
		if(PlayerPrefs.HasKey("BENCHMARK_"+benchmark_actual)){
			tiempo = PlayerPrefs.GetFloat("BENCHMARK_"+benchmark_actual);	
		}else{
			tiempo = 0;
		}
		
		
		return formatear_tiempo(tiempo);
	}


	/// <summary>
	/// Assumes arr_records[x] is the row for benchmarks[x]; arr_records must be at least as long as
	/// benchmarks.
	/// </summary>
	public void cargar_records(){
		for(var x=0;x<benchmarks.Length;x++){
			string benchmark = arr_records[x].transform.FindChild("NOMBRE").GetComponent<Text>().text;
			if(PlayerPrefs.HasKey("BENCHMARK_"+benchmark)){//si hay record
				string tiempo_b = formatear_tiempo(PlayerPrefs.GetFloat("BENCHMARK_"+benchmark));
				arr_records[x].transform.FindChild("Text").GetComponent<Text>().text = tiempo_b;
			}else{
				arr_records[x].transform.FindChild("Text").GetComponent<Text>().text = "00:00:00";
			}
		}
	}

	
	/// <summary>
	/// Formats seconds as minutes:seconds:hundredths. The last field is hundredths, not hours. For
	/// example, 125.37 gives 2, 5 and 37, shown as "02:05:37".
	/// </summary>
	public string formatear_tiempo(float time) {
		int minutes, seconds, dec;
        minutes = (int)time / 60;
        seconds = (int)time % 60;
        dec = (int)(time * 100) % 100;
        return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, dec);
    }
}
