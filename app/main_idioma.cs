/*
 * Loads three string tables from the JSON text resources lang_es, lang_en and lang_eu, and writes
 * the active table's strings into every linked UI Text. Start parses all three tables, then picks
 * one from the saved "lang" preference and paints the texts. With no saved preference it falls
 * back to English and shows the language picker instead of the menu. The picker buttons b_en, b_es
 * and b_eu save the choice, repaint, and bring the main menu back after one second, while
 * b_cambiar_idioma cycles through the three languages. pintar_textos_idioma is the only method
 * that reads obj_lang, so it must run after obj_lang is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class main_idioma : MonoBehaviour {

	/// <summary>
	/// Language picker canvas. Start hides it and shows it again only when no language has been
	/// saved yet.
	/// </summary>
	public GameObject canvas_idioma;
    /// <summary>
    /// Main menu canvas. It is switched off on first run and re-enabled by seleccion_idioma.
    /// </summary>
    public GameObject canvas_menu;

	//MENU PRINCIPAL
	public Text menu_titulo, menu_frase, menu_videos, menu_wod, menu_benchmarks, menu_crono, menu_sabermas, menu_tuprogreso, menu_ok, menu_norealizado, menu_diaactual, menu_hoy;

	//OPCIONES PRINCIPAL
	public Text opc_titulo, opc_perfil, opc_misrecords, opc_wods, opc_compartir, opc_valorarapp, opc_quitaranuncios, opc_idioma;

	//OPCIONES / PERFIL
	public Text opc_perfil_titulo, opc_perfil_nombre, opc_perfil_sexo, opc_perfil_peso, opc_perfil_condicion, opc_perfil_exp;

	//OPCIONES / RECORDS
	public Text opc_misrecords_titulo;

	//OPCIONES / WODS
	public Text opc_wods_verejercicios;

	//VIDEOS
	public Text videos1_tit, videos1_desc, videos1_bot;
	public Text videos2_tit, videos2_desc, videos2_bot1, videos2_bot2;
	public Text videos3_tit, videos3_desc, videos3_bot1;
	
	//BENCHMARKS
	public Text bench1_tit, bench1_desc, bench1_bot1; 
	public Text bench2_tit, bench2_desc, bench2_bot1, bench2_bot2;
	public Text bench3_tit, bench3_desc, bench3_bot1, bench3_bot2;
	public Text bench4_tit, bench4_desc, bench4_bot1;

	public Text bench_barbara, bench_chelsea, bench_mary, bench_cindy, bench_annie, bench_nicole, bench_angie, bench_eva, bench_helen, bench_kelly, bench_karen, bench_amanda, bench_jackie, bench_diane, bench_fran, bench_elizabeth, bench_nancy, bench_lynne, bench_isabel, bench_linda, bench_grace;

	public Text tit_acercade, subtit_wod;

	//BUTTONS MENU BENCHMARKS
	public Text but_bench1_barbara, but_bench1_chelsea, but_bench1_mary, but_bench1_cindy, but_bench1_annie, but_bench1_nicole, but_bench1_angie;
	public Text but_bench2_eva, but_bench2_helen, but_bench2_kelly, but_bench2_karen;
	public Text but_bench3_amanda, but_bench3_jackie, but_bench3_diane, but_bench3_fran, but_bench3_elizabeth, but_bench3_nancy, but_bench3_lynne;
	public Text but_bench4_isabel, but_bench4_linda, but_bench4_grace;
	public Text but_nicole_correr400m, but_nicole_pullupsmax;
	public Text but_eva_correr800m;
	public Text but_helen_correr400m;
	public Text but_kelly_correr400m;
	public Text but_jackie_1000mcuerda;
	public Text but_nancy_correr400m;
	public Text but_linda_benchpresspeso, but_linda_cleanpeso, but_linda_deadliftpeso;

	/// <summary>
	/// Repeated labels. Every element of nota_videos gets the same bench_nota_video string and
	/// every element of b_comenzar gets bench_comenzar, so another copy of these labels needs only
	/// a new array entry, not a new key.
	/// </summary>
	public Text[] nota_videos, b_comenzar;

	//WOD
	public Text crono_rondas, crono_ciclos, crono_ejercicio;
	public Text crono_config_titulo, crono_config_tiempo_ronda, crono_config_tiempo_preparacion, crono_config_num_rondas, crono_config_num_ciclos, crono_config_rest_rondas, crono_config_rest_ciclos;

	public Text crono_record_titulo, crono_record_subtitulo, crono_record_si, crono_record_no, crono_record_anterior, crono_record_nuevo;

	public Text acerca_de;
	public Text idioma_t; //texto de la pestaña idioma

	/// <summary>
	/// Table currently in use. Once Start has run, it is assigned only from obj_es, obj_en or
	/// obj_eu, so switching language swaps the reference rather than parsing again.
	/// </summary>
	public JSONObject obj_lang;

	/// <summary>
	/// Each table is parsed once in Start and reused for every later switch, so changing language
	/// never reloads the resources.
	/// </summary>
	private JSONObject obj_es, obj_en, obj_eu;


	// Use this for initialization
	void Start () {
		// Resources.Load returns null when no asset of that name exists under a Resources folder,
		// and the .text reads below depend on all three assets being present.
		TextAsset arch_lang_es = Resources.Load<TextAsset>("lang_es");
		TextAsset arch_lang_en = Resources.Load<TextAsset>("lang_en");
		TextAsset arch_lang_eu = Resources.Load<TextAsset>("lang_eu");

		string json_es = arch_lang_es.text;
		string json_en = arch_lang_en.text;
		string json_eu = arch_lang_eu.text;

		// pintar_textos_idioma looks up the same key names in whichever of these tables is active.
		obj_es = new JSONObject(json_es);
		obj_en = new JSONObject(json_en);
		obj_eu = new JSONObject(json_eu);


		// Hidden first; only the branch with no saved language turns it back on.
		canvas_idioma.SetActive(false);

		// A saved code of "eu" or "es" selects that table. Any other saved value, including an
		// unexpected one, falls back to English.
		if(PlayerPrefs.HasKey("lang")){
	  		if(PlayerPrefs.GetString("lang") == "eu"){
	  			obj_lang = obj_eu;
	  		}else if(PlayerPrefs.GetString("lang") == "es"){
	  			obj_lang = obj_es;
	  		}else{
	  			obj_lang = obj_en;
	  		}
	        
	  		pintar_textos_idioma();

	    }else{ //si NO hay idioma guardado...
	    	// The texts are not painted in this branch; the first pintar_textos_idioma call comes
	    	// from a picker button.
	    	obj_lang = obj_en; //lo muestra en ingles

        	// On first run the main menu stays off until seleccion_idioma turns it back on.
        	canvas_menu.SetActive(false);//seleccion de idioma la primera vez
        	canvas_idioma.SetActive(true);//seleccion de idioma la primera vez
		}
	}

	/// <summary>
	/// Cycles eu to es, es to en, and en to eu, saving the new code before repainting. With no
	/// saved key, GetString returns an empty string, which takes the last branch and switches to
	/// Basque.
	/// </summary>
	public void b_cambiar_idioma() {
		if(PlayerPrefs.GetString("lang") == "eu"){
			PlayerPrefs.SetString("lang","es");
			obj_lang = obj_es;
		}else if(PlayerPrefs.GetString("lang") == "es"){
			PlayerPrefs.SetString("lang","en");
			obj_lang = obj_en;
		}else{ 
			PlayerPrefs.SetString("lang","eu");
			obj_lang = obj_eu;
		}

		pintar_textos_idioma();
	}

    //botones de seleccion de idioma al comenzar
	public void b_en(){
		// Picker handler: it saves the code, paints the texts while the menu is still hidden, then
		// starts seleccion_idioma to reveal the menu. b_es and b_eu follow the same three steps
		// with their own codes.
		PlayerPrefs.SetString("lang","en");
		obj_lang = obj_en;
		pintar_textos_idioma();

		// The coroutine belongs to this MonoBehaviour, so deactivating this object before the
		// second passes stops it, and the menu stays off.
		StartCoroutine(seleccion_idioma());
		
	}
	
	public void b_es(){
		PlayerPrefs.SetString("lang","es");
		obj_lang = obj_es;
		pintar_textos_idioma();

		StartCoroutine(seleccion_idioma());
	}

	public void b_eu(){
		PlayerPrefs.SetString("lang","eu");
		obj_lang = obj_eu;
		pintar_textos_idioma();

		StartCoroutine(seleccion_idioma());
	}


	/// <summary>
	/// Waits one second of scaled game time, then enables the main menu canvas; the picker canvas
	/// is not hidden here.
	/// </summary>
	IEnumerator seleccion_idioma(){
		yield return new WaitForSeconds(1f);
		canvas_menu.SetActive(true);//seleccion de idioma la primera vez
	}
	

    /// <summary>
    /// Rewrites every localized label from obj_lang. Most Texts take the key spelled like their own
    /// field; menu_frase, idioma_t and the two arrays are the exceptions. The profile name is read
    /// from PlayerPrefs on each call, so calling this again after the name is saved also refreshes
    /// the greeting.
    /// </summary>
    public void pintar_textos_idioma() {

    	//MENU PRINCIPAL
    	menu_titulo.text = obj_lang["menu_titulo"].str;
    	// The greeting template carries a _NOMBRE_ placeholder. A template of "Hi _NOMBRE_"
    	// becomes "Hi " followed by the saved perfil_nombre, or just "Hi " when no name has been
    	// stored.
    	if(PlayerPrefs.HasKey("perfil_nombre")){
    		menu_frase.text = obj_lang["menu_frase"].str.Replace("_NOMBRE_",PlayerPrefs.GetString("perfil_nombre"));
		}else{
			menu_frase.text = obj_lang["menu_frase"].str.Replace("_NOMBRE_", "");
    	}

    	menu_videos.text = obj_lang["menu_videos"].str;
    	menu_wod.text = obj_lang["menu_wod"].str;
    	menu_benchmarks.text = obj_lang["menu_benchmarks"].str;
    	menu_crono.text = obj_lang["menu_crono"].str;
    	menu_sabermas.text = obj_lang["menu_sabermas"].str;
    	menu_tuprogreso.text = obj_lang["menu_tuprogreso"].str;
    	menu_ok.text = obj_lang["menu_ok"].str;
    	menu_norealizado.text = obj_lang["menu_norealizado"].str;
    	menu_diaactual.text = obj_lang["menu_diaactual"].str;
    	menu_hoy.text = obj_lang["menu_hoy"].str;

    	//OPCIONES PRINCIPAL
    	opc_titulo.text = obj_lang["opc_titulo"].str;
    	opc_perfil.text = obj_lang["opc_perfil"].str;
    	opc_misrecords.text = obj_lang["opc_misrecords"].str;
    	opc_wods.text = obj_lang["opc_wods"].str;
    	opc_compartir.text = obj_lang["opc_compartir"].str;
    	opc_valorarapp.text = obj_lang["opc_valorarapp"].str;
        // When the label already reads "PRO", it keeps that text instead of being replaced with
        // the remove-ads string on every repaint.
        if(opc_quitaranuncios.text != "PRO"){//para que no pille el PRO
            opc_quitaranuncios.text = obj_lang["opc_quitaranuncios"].str;
        }
    	opc_idioma.text = obj_lang["opc_idioma"].str;
    	// The language tab title reuses the options entry's key rather than having its own.
    	idioma_t.text = obj_lang["opc_idioma"].str;

    	//OPCIONES / PERFIL
        opc_perfil_titulo.text = obj_lang["opc_perfil_titulo"].str;
    	opc_perfil_nombre.text = obj_lang["opc_perfil_nombre"].str;
    	opc_perfil_sexo.text = obj_lang["opc_perfil_sexo"].str;
    	opc_perfil_peso.text = obj_lang["opc_perfil_peso"].str;
    	opc_perfil_condicion.text = obj_lang["opc_perfil_condicion"].str;
    	opc_perfil_exp.text = obj_lang["opc_perfil_exp"].str;

    	//OPCIONES / RECORDS
    	opc_misrecords_titulo.text = obj_lang["opc_misrecords_titulo"].str;

    	//OPCIONES / WODS
    	opc_wods_verejercicios.text = obj_lang["opc_wods_verejercicios"].str;

    	//VIDEOS
    	videos1_tit.text = obj_lang["videos1_tit"].str;
    	videos1_desc.text = obj_lang["videos1_desc"].str;
    	videos1_bot.text = obj_lang["videos1_bot"].str;
    	videos2_tit.text = obj_lang["videos2_tit"].str;
    	videos2_desc.text = obj_lang["videos2_desc"].str;
    	videos2_bot1.text = obj_lang["videos2_bot1"].str;
    	videos2_bot2.text = obj_lang["videos2_bot2"].str;
    	videos3_tit.text = obj_lang["videos3_tit"].str;
    	videos3_desc.text = obj_lang["videos3_desc"].str;
    	videos3_bot1.text = obj_lang["videos3_bot1"].str;

    	//BENCHMARKS
    	bench1_tit.text = obj_lang["bench1_tit"].str;
    	bench1_desc.text = obj_lang["bench1_desc"].str;
    	bench1_bot1.text = obj_lang["bench1_bot1"].str;

    	bench2_tit.text = obj_lang["bench2_tit"].str;
    	bench2_desc.text = obj_lang["bench2_desc"].str;
    	bench2_bot1.text = obj_lang["bench2_bot1"].str;
    	bench2_bot2.text = obj_lang["bench2_bot2"].str;

    	bench3_tit.text = obj_lang["bench3_tit"].str;
    	bench3_desc.text = obj_lang["bench3_desc"].str;
    	bench3_bot1.text = obj_lang["bench3_bot1"].str;
    	bench3_bot2.text = obj_lang["bench3_bot2"].str;

    	bench4_tit.text = obj_lang["bench4_tit"].str;
    	bench4_desc.text = obj_lang["bench4_desc"].str;
    	bench4_bot1.text = obj_lang["bench4_bot1"].str;

    	bench_barbara.text = obj_lang["bench_barbara"].str;
    	bench_chelsea.text = obj_lang["bench_chelsea"].str;
    	bench_mary.text = obj_lang["bench_mary"].str;
    	bench_cindy.text = obj_lang["bench_cindy"].str;
    	bench_annie.text = obj_lang["bench_annie"].str;
    	bench_nicole.text = obj_lang["bench_nicole"].str;
    	bench_angie.text = obj_lang["bench_angie"].str;
    	bench_eva.text = obj_lang["bench_eva"].str;
    	bench_helen.text = obj_lang["bench_helen"].str;
    	bench_kelly.text = obj_lang["bench_kelly"].str;
    	bench_karen.text = obj_lang["bench_karen"].str;
    	bench_amanda.text = obj_lang["bench_amanda"].str;
    	bench_jackie.text = obj_lang["bench_jackie"].str;
    	bench_diane.text = obj_lang["bench_diane"].str;
    	bench_fran.text = obj_lang["bench_fran"].str;
    	bench_elizabeth.text = obj_lang["bench_elizabeth"].str;
    	bench_nancy.text = obj_lang["bench_nancy"].str;
    	bench_lynne.text = obj_lang["bench_lynne"].str;
    	bench_isabel.text = obj_lang["bench_isabel"].str;
    	bench_linda.text = obj_lang["bench_linda"].str;
    	bench_grace.text = obj_lang["bench_grace"].str;

    	// Each element gets the identical string; an empty array simply sets nothing.
    	for(var i=0;i<nota_videos.Length;i++){
    		nota_videos[i].text = obj_lang["bench_nota_video"].str;
    	}

    	for(var i=0;i<b_comenzar.Length;i++){
    		b_comenzar[i].text = obj_lang["bench_comenzar"].str;
    	}
    	

    	//CRONOMETRO
        crono_rondas.text = obj_lang["crono_rondas"].str;
        crono_ciclos.text = obj_lang["crono_ciclos"].str;

        crono_config_titulo.text = obj_lang["crono_config_titulo"].str;
        crono_config_tiempo_ronda.text = obj_lang["crono_config_tiempo_ronda"].str;
        crono_config_tiempo_preparacion.text = obj_lang["crono_config_tiempo_preparacion"].str;
        crono_config_num_rondas.text = obj_lang["crono_config_num_rondas"].str;
        crono_config_num_ciclos.text = obj_lang["crono_config_num_ciclos"].str;
        crono_config_rest_rondas.text = obj_lang["crono_config_rest_rondas"].str;
        crono_config_rest_ciclos.text = obj_lang["crono_config_rest_ciclos"].str;

        crono_record_titulo.text = obj_lang["crono_record_titulo"].str;
        crono_record_subtitulo.text = obj_lang["crono_record_subtitulo"].str;
        crono_record_si.text = obj_lang["crono_record_si"].str;
        crono_record_no.text = obj_lang["crono_record_no"].str;
        crono_record_anterior.text = obj_lang["crono_record_anterior"].str;
        crono_record_nuevo.text = obj_lang["crono_record_nuevo"].str;

        acerca_de.text = obj_lang["acerca_de"].str;
        tit_acercade.text = obj_lang["tit_acercade"].str;
        subtit_wod.text = obj_lang["subtit_wod"].str;

        //BUTTONS MENU BENCHMARKS
		but_bench1_barbara.text = obj_lang["but_bench1_barbara"].str;
		but_bench1_chelsea.text = obj_lang["but_bench1_chelsea"].str;
		but_bench1_mary.text = obj_lang["but_bench1_mary"].str;
		but_bench1_cindy.text = obj_lang["but_bench1_cindy"].str;
		but_bench1_annie.text = obj_lang["but_bench1_annie"].str;
		but_bench1_nicole.text = obj_lang["but_bench1_nicole"].str;
		but_bench1_angie.text = obj_lang["but_bench1_angie"].str;
		
		but_bench2_eva.text = obj_lang["but_bench2_eva"].str;
		but_bench2_helen.text = obj_lang["but_bench2_helen"].str;
		but_bench2_kelly.text = obj_lang["but_bench2_kelly"].str;
		but_bench2_karen.text = obj_lang["but_bench2_karen"].str;
		
		but_bench3_amanda.text = obj_lang["but_bench3_amanda"].str;
		but_bench3_jackie.text = obj_lang["but_bench3_jackie"].str;
		but_bench3_diane.text = obj_lang["but_bench3_diane"].str;
		but_bench3_fran.text = obj_lang["but_bench3_fran"].str;
		but_bench3_elizabeth.text = obj_lang["but_bench3_elizabeth"].str;
		but_bench3_nancy.text = obj_lang["but_bench3_nancy"].str;
		but_bench3_lynne.text = obj_lang["but_bench3_lynne"].str;
		
		but_bench4_isabel.text = obj_lang["but_bench4_isabel"].str;
		but_bench4_linda.text = obj_lang["but_bench4_linda"].str;
		but_bench4_grace.text = obj_lang["but_bench4_grace"].str;

		// Labels for per-benchmark sub-options such as runs and weights, each with its own key.
		but_nicole_correr400m.text = obj_lang["but_nicole_correr400m"].str;
		but_nicole_pullupsmax.text = obj_lang["but_nicole_pullupsmax"].str;
		but_eva_correr800m.text = obj_lang["but_eva_correr800m"].str;
		but_helen_correr400m.text = obj_lang["but_helen_correr400m"].str;
		but_kelly_correr400m.text = obj_lang["but_kelly_correr400m"].str;
		but_jackie_1000mcuerda.text = obj_lang["but_jackie_1000mcuerda"].str;
		but_nancy_correr400m.text = obj_lang["but_nancy_correr400m"].str;
		but_linda_benchpresspeso.text = obj_lang["but_linda_benchpresspeso"].str;
		but_linda_cleanpeso.text = obj_lang["but_linda_cleanpeso"].str;
		but_linda_deadliftpeso.text = obj_lang["but_linda_deadliftpeso"].str;
    }
}
