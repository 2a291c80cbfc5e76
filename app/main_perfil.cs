using UnityEngine;
using UnityEngine.UI;

public class main_perfil : MonoBehaviour {

	public Text ui_bienvenido;
	public InputField ui_perfil_nombre, ui_perfil_sexo, ui_perfil_peso, ui_perfil_cond_fisica, ui_perfil_experiencia;

	// Use this for initialization
	void Start () {
		// Fills the input fields from saved values when the scene starts.
		b_cargar_perfil();
	}

	/// <summary>
	/// Stores the five fields as strings with no checks, so weight and the other fields may hold
	/// any text, including an empty string.
	/// </summary>
	public void b_guardar_perfil() {
		string nombre = ui_perfil_nombre.GetComponent<InputField>().text;
		string sexo = ui_perfil_sexo.GetComponent<InputField>().text;
		string peso = ui_perfil_peso.GetComponent<InputField>().text;
		string cond_fisica = ui_perfil_cond_fisica.GetComponent<InputField>().text;
		string experiencia = ui_perfil_experiencia.GetComponent<InputField>().text;

		// perfil_nombre is also read by main_idioma to build the greeting.
		PlayerPrefs.SetString("perfil_nombre",nombre);
		PlayerPrefs.SetString("perfil_sexo",sexo);
		PlayerPrefs.SetString("perfil_peso",peso);
		PlayerPrefs.SetString("perfil_cond_fisica",cond_fisica);
		PlayerPrefs.SetString("perfil_experiencia",experiencia);
	}


	public void b_cargar_perfil() {
		string nombre = "";
		string sexo = "";
		string peso = "";
		string cond_fisica = "";
		string experiencia = "";
		
		if(PlayerPrefs.HasKey("perfil_nombre")){
			nombre = PlayerPrefs.GetString("perfil_nombre");	
		}
		if(PlayerPrefs.HasKey("perfil_sexo")){
			sexo = PlayerPrefs.GetString("perfil_sexo");	
		}
		if(PlayerPrefs.HasKey("perfil_peso")){
			peso = PlayerPrefs.GetString("perfil_peso");	
		}
		if(PlayerPrefs.HasKey("perfil_cond_fisica")){
			cond_fisica = PlayerPrefs.GetString("perfil_cond_fisica");	
		}
		if(PlayerPrefs.HasKey("perfil_experiencia")){
			experiencia = PlayerPrefs.GetString("perfil_experiencia");	
		}

		// GetString returns an empty string for a missing key, so a missing value shows as an
		// empty field.
		ui_perfil_nombre.GetComponent<InputField>().text = PlayerPrefs.GetString("perfil_nombre");
		ui_perfil_sexo.GetComponent<InputField>().text = PlayerPrefs.GetString("perfil_sexo");
		ui_perfil_peso.GetComponent<InputField>().text = PlayerPrefs.GetString("perfil_peso");
		ui_perfil_cond_fisica.GetComponent<InputField>().text = PlayerPrefs.GetString("perfil_cond_fisica");
		ui_perfil_experiencia.GetComponent<InputField>().text = PlayerPrefs.GetString("perfil_experiencia");

	}
}
