/*
 * Controls the about panel: it starts hidden, b_acerca_de plays "desaparecer" on the main menu and
 * "aparecer" on the panel, and b_acerca_de_desaparecer deactivates the panel after one second.
 */
using UnityEngine;
using System.Collections;

public class main_menu : MonoBehaviour {

	public GameObject p_acerca_de;

	public Animator p_menu_principal;

	// Use this for initialization
	void Start () {
		p_acerca_de.SetActive(false);
	}

	public void b_acerca_de() {
		p_menu_principal.Play("desaparecer");
		p_acerca_de.SetActive(true);
		p_acerca_de.GetComponent<Animator>().Play("aparecer");
	}

	public void b_acerca_de_desaparecer(){
		StartCoroutine(ienum_desactivar());
	}

	
	IEnumerator ienum_desactivar() {
		yield return new WaitForSeconds(1f);
		p_acerca_de.SetActive(false);
	}
}
