/*
 * Stores the five profile fields as strings in PlayerPrefs and fills the input fields back from
 * them in Start. Values are saved exactly as typed, with no parsing of weight or other numbers,
 * and keys that were never saved load as empty strings. main_idioma reads perfil_nombre for the
 * menu greeting, but only when it repaints its texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class main_perfil : MonoBehaviour {

	public Text ui_bienvenido;
	public InputField ui_perfil_nombre, ui_perfil_sexo, ui_perfil_peso, ui_perfil_cond_fisica, ui_perfil_experiencia;

	// Use this for initialization
	void Start () {
		b_cargar_perfil();
	}

	public void b_guardar_perfil() {
		string nombre = ui_perfil_nombre.text;
		string sexo = ui_perfil_sexo.text;
		string peso = ui_perfil_peso.text;
		string cond_fisica = ui_perfil_cond_fisica.text;
		string experiencia = ui_perfil_experiencia.text;

		PlayerPrefs.SetString("perfil_nombre",nombre);
		PlayerPrefs.SetString("perfil_sexo",sexo);
		PlayerPrefs.SetString("perfil_peso",peso);
		PlayerPrefs.SetString("perfil_cond_fisica",cond_fisica);
		PlayerPrefs.SetString("perfil_experiencia",experiencia);
	}


	public void b_cargar_perfil() {
		ui_perfil_nombre.text = PlayerPrefs.GetString("perfil_nombre");
		ui_perfil_sexo.text = PlayerPrefs.GetString("perfil_sexo");
		ui_perfil_peso.text = PlayerPrefs.GetString("perfil_peso");
		ui_perfil_cond_fisica.text = PlayerPrefs.GetString("perfil_cond_fisica");
		ui_perfil_experiencia.text = PlayerPrefs.GetString("perfil_experiencia");

	}
}
