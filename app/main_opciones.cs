/*
 * Closes the other option panels when one is chosen. b_abrir_panel identifies the pressed button
 * by the name of its grandparent and asks cerrar_panel to close the three remaining panels.
 * cerrar_panel plays "desaparecer" only on a panel whose Animator is currently in the base-layer
 * "aparecer" state, so panels that are already closed are not animated again.
 */
using UnityEngine;
using UnityEngine.UI;

public class main_opciones : MonoBehaviour {
	

	public GameObject panel_usuario;
	public GameObject panel_records_usuario;
	public GameObject panel_records_mundiales;
	public GameObject panel_idioma;

	void Start () {
		
	}

	

	public void b_abrir_panel(Button b) {
		// A name matching none of the four cases leaves every panel as it is.
		string nombre = b.transform.parent.parent.name;
		if(nombre == "usuario"){
			cerrar_panel(panel_records_usuario);
			cerrar_panel(panel_records_mundiales);
			cerrar_panel(panel_idioma);
		}else if(nombre == "records_personales"){
			cerrar_panel(panel_usuario);
			cerrar_panel(panel_records_mundiales);
			cerrar_panel(panel_idioma);
		}else if(nombre == "records_mundiales") {
			cerrar_panel(panel_usuario);
			cerrar_panel(panel_records_usuario);
			cerrar_panel(panel_idioma);
		}else if(nombre == "lenguaje") {
			cerrar_panel(panel_usuario);
			cerrar_panel(panel_records_usuario);
			cerrar_panel(panel_records_mundiales);
		}
		Debug.Log(nombre);
	}

	void cerrar_panel(GameObject go){
		int aparecerState = Animator.StringToHash("Base Layer.aparecer");
		AnimatorStateInfo info = go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		Debug.Log("fullPathHash:" + info.fullPathHash + " aparecerState:" + aparecerState);
		if(info.fullPathHash == aparecerState) {
			go.GetComponent<Animator>().Play("desaparecer");
		}
	}
}
