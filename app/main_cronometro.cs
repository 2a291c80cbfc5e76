/*
 * Runs a workout timer that either counts up freely or counts down through a preparation segment,
 * work rounds, rests between rounds and rests between cycles. While timerOn is set, Update
 * advances time. In countdown mode it hands each expired segment to fin_cuenta_atras, which picks
 * the next segment from estado, rondas_aux and ciclos_aux and sets time to that segment's length.
 * pintar_tiempo and pintar_ronda_ciclo scrub stopped animators to show progress. Restart, mode
 * selection and config changes call Start again to reset the run. Settings come from PlayerPrefs
 * or the benchmark table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class main_cronometro : MonoBehaviour {
	/// <summary>
	/// Holds the ad counter that mostrar_anuncio shares with WeldelixVideo.
	/// </summary>
	public main_ads script_ads;
	public main_idioma script_idioma;

	/// <summary>
	/// True for the free or custom timer and false while a benchmark runs; b_atras uses it to
	/// choose which screen to bring back.
	/// </summary>
	public bool crono_libre = true;
	/// <summary>
	/// True counts each segment down to zero; false counts up with no end, so fin_cuenta_atras is
	/// never reached.
	/// </summary>
	public bool cuanta_atras;

	public main_records script_records;
	public main_calendario script_calendario;


	public AudioSource as_voces;
	public AudioClip clip_start;
	public AudioClip clip_go;
	public AudioClip clip_rest;
	public AudioClip clip_finish;
	public AudioClip clip_welldone;

	/// <summary>
	/// Durations below are seconds, compared against Time.deltaTime in Update; the benchmark table
	/// sets them as minutes times 60.
	/// </summary>
	public int tiempo_preparacion;

	public int tiempo_cuanta_atras;

	public int rondas;
	public int tiempo_descanso_ronda;

	public int ciclos;
	public int tiempo_descanso_ciclo;

	public UnityEngine.UI.Image boton_playpause;
	public Sprite sprite_play;
	public Sprite sprite_pause;

	public UnityEngine.UI.Text ui_text_estado;
	public UnityEngine.UI.Text ui_text_estado2;
	public UnityEngine.UI.Text ui_text_tiempo;
	public UnityEngine.UI.Text ui_text_rondas;
	public UnityEngine.UI.Text ui_text_ciclos;
	public UnityEngine.UI.Text ui_text_ejercicio;

	public UnityEngine.UI.InputField ui_config_tipo_crono;
	public UnityEngine.UI.InputField ui_config_tiempo_preparacion;

	public UnityEngine.UI.InputField ui_config_tiempo_ronda;
	public UnityEngine.UI.InputField ui_config_num_rondas;
	public UnityEngine.UI.InputField ui_config_rest_rondas;

	public UnityEngine.UI.InputField ui_config_num_ciclos;
	public UnityEngine.UI.InputField ui_config_rest_ciclos;

	public GameObject desactivar_opciones;

	public UnityEngine.UI.InputField ui_record_benchmark;
	public UnityEngine.UI.InputField ui_record_anterior;
	public UnityEngine.UI.InputField ui_record_nuevo;

	public AudioSource audio;
	//ciclos  rondas tiempo  
	public Animator anim_segundos;
	public Animator anim_tiempo;
	public Animator anim_ronda;
	public Animator anim_ciclo;

	public Button b_config;
	public GameObject panel_config;
	public GameObject panel_record;

	public GameObject ui_b_menu;
	public GameObject ui_b_atras;

	/// <summary>
	/// Animator state name that b_atras plays on the back and menu buttons; b_benchmark_comenzar
	/// clears it and sets it for count-up benchmarks.
	/// </summary>
	public string ui_color;

	/// <summary>
	/// In countdown mode, seconds left in the current segment; in count-up mode, seconds elapsed.
	/// </summary>
	private float time;
	private bool timerOn;

	/// <summary>
	/// The code sets only "preparacion", "play", "descanso ronda", "descanso ciclo" and "fin", and
	/// fin_cuenta_atras and pintar_tiempo compare against these exact strings.
	/// </summary>
	public string estado = string.Empty;
	/// <summary>
	/// Empty outside benchmarks; pause passes it to the record check.
	/// </summary>
	public string benchmark_actual = string.Empty;


	/******************* RONDAS ******************/
	public int rondas_aux;
	/// <summary>
	/// rondas_aux and ciclos_aux count the rounds and cycles still to run, reloaded from rondas and
	/// ciclos by Start.
	/// </summary>
	public int ciclos_aux;

	public AudioSource audio_cancion;
	public UnityEngine.UI.Image img_cancion;
	public Sprite img_on;
	public Sprite img_off;


	/// <summary>
	/// Button that started the current benchmark, kept so b_atras can bring its panel back.
	/// </summary>
	Button b_benchmark_aux;
	
	// Use this for initialization
	void Start () {
		Debug.Log ("START");

		// Speed 0 stops the animators from playing by themselves, so Play with a normalized time
		// acts as a progress bar set by code.
		anim_tiempo.speed = 0;
		anim_segundos.speed = 0;
		anim_ronda.speed = 0;
		anim_ciclo.speed = 0;

		anim_segundos.Play ("play", 0, 0);
		anim_ronda.Play ("play", 0, 0);
		anim_ciclo.Play ("play", 0, 0);

		Debug.Log ("AUDIO CANCION:"+PlayerPrefs.GetInt("audio_cancion"));




		// A missing key means sound on; only a stored 0 mutes. img_on is shown while muted, the
		// same pairing b_audio uses.
		if(PlayerPrefs.HasKey("audio_cancion") && PlayerPrefs.GetInt("audio_cancion")==0)
		{
			audio_cancion.mute = true;
			img_cancion.sprite = img_on;
		}
		else
		{
			audio_cancion.mute = false;
			img_cancion.sprite = img_off;
		}





		// Countdown starts with the preparation segment; the free timer starts directly in play
		// from zero.
		if (cuanta_atras)
		{
			estado = "preparacion";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_preparacion"].str;

			time = tiempo_preparacion;
		}
		else
		{
			estado = "play";
			ui_text_estado.text = script_idioma.obj_lang["crono_tipo_libre"].str;

			time = 0;
			rondas_aux = 0;
			ciclos_aux = 0;
		}

		ui_text_estado2.text = script_idioma.obj_lang["crono_estado_pausa"].str;

		// Both modes reload the working counters here, so the zeros set in the free branch do not
		// last.
		rondas_aux = rondas;
		ciclos_aux = ciclos;

		// Start leaves timerOn, the play button and screen sleep unchanged, so callers that may be
		// running pause first.
		pintar_tiempo ();

		ui_text_rondas.text = rondas_aux.ToString ();
		ui_text_ciclos.text = ciclos_aux.ToString ();

		pintar_ronda_ciclo ();
	}

	public void mostrar_anuncio()
	{
		// Pro users get no ad. The counter logic matches WeldelixVideo's, but nothing else happens
		// here.
		if (script_ads.versionPro) {
		} else {
			// The shared counter steps exactly as in WeldelixVideo, so calls from either class
			// move the same ad schedule.
			if (script_ads.contador_ads == 0) {
				if (Advertisement.IsReady ()) {
					var options = new ShowOptions { resultCallback = HandleShowResult };
					Advertisement.Show ("video", options);

					script_ads.contador_ads++;
				}
			} else if (script_ads.contador_ads == script_ads.num_videos_para_ad) {
				script_ads.contador_ads = 0;
			} else {
				script_ads.contador_ads++;
			}
		}
	}
	
	/// <summary>
	/// Only a skip changes state, resetting the counter so the next call shows an ad again.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("Video completed. User rewarded " + script_ads.rewardQty + " credits.");
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("Video was skipped.");
			script_ads.contador_ads = 0;
			break;
		case ShowResult.Failed:
			Debug.LogError("Video failed to show.");
			break;
		}
	}

	/// <summary>
	/// Update calls this each frame once time reaches zero. Every branch but the last sets time to
	/// a positive length, and the last calls pause, so Update calls it once per expired segment.
	/// The new value replaces time rather than adding to it, so the last frame's overshoot below
	/// zero is dropped. Trace with rondas 2 and ciclos 2: preparacion, play, descanso ronda, play,
	/// descanso ciclo, play, descanso ronda, play, fin, giving four work periods.
	/// </summary>
	void fin_cuenta_atras()
	{
		//compruebo si termina el cronometro ((play)) y si quedan + rondas y + ciclos


		if (estado == "preparacion")
		{
			//COMENZAMOS LAS RONDAS y LOS CICLOS
			estado = "play";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_go"].str;

			// The end of preparation uses up the first round and the first cycle together, so the
			// counters show what remains after the current one.
			rondas_aux--;
			ui_text_rondas.text = rondas_aux.ToString ();

			ciclos_aux--;
			ui_text_ciclos.text = ciclos_aux.ToString ();

			time = tiempo_cuanta_atras;

			as_voces.clip = clip_start;
			as_voces.Play ();
		}
		else if (estado == "descanso ciclo")
		{
			//COMENZAMOS LAS RONDAS y LOS CICLOS
			estado = "play";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_go"].str;

			// A cycle rest leaves rondas_aux full, and starting play here uses up the first round
			// of the new cycle.
			rondas_aux--;
			ui_text_rondas.text = rondas_aux.ToString ();

			time = tiempo_cuanta_atras;

			as_voces.clip = clip_go;
			as_voces.Play ();
		}
		else if (rondas_aux > 0 && estado == "play")
		{
			estado = "descanso ronda";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_descanso_ronda"].str;

			time = tiempo_descanso_ronda;

			as_voces.clip = clip_rest;
			as_voces.Play ();
		}
		else if (rondas_aux > 0 && estado != "descanso ciclo")
		{
			estado = "play";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_go"].str;
			rondas_aux--;
			ui_text_rondas.text = rondas_aux.ToString ();

			time = tiempo_cuanta_atras;

			as_voces.clip = clip_go;
			as_voces.Play ();
		}
		else if (ciclos_aux > 0 && estado == "play")
		{
			estado = "descanso ciclo";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_descanso_ciclo"].str;
			ciclos_aux--;
			ui_text_ciclos.text = ciclos_aux.ToString ();

			// Rounds refill to the full count for the next cycle; the "descanso ciclo" branch
			// above takes the first one when the rest ends.
			rondas_aux = rondas;

			ui_text_rondas.text = rondas_aux.ToString ();

			time = tiempo_descanso_ciclo;

			as_voces.clip = clip_rest;
			as_voces.Play ();
		}
		else
		{
			as_voces.clip = clip_finish;
			as_voces.Play ();

			estado = "fin";
			ui_text_estado.text = script_idioma.obj_lang["crono_estado_fin"].str;
			time = 0;
			// pause clears timerOn, which stops Update from calling again, and runs the record
			// check.
			pause();
		}

		pintar_ronda_ciclo ();
	}

	void pintar_ronda_ciclo()
	{
		// Fraction left, from 1 at the start to 0 when used up. It shows as 1 minus that, so the
		// bar fills up over time. A zero total, as count-up benchmarks set, counts as nothing used.
		float norm_ronda = rondas == 0 ? 1 : (float)rondas_aux/rondas;
		float norm_ciclo = ciclos == 0 ? 1 : (float)ciclos_aux/ciclos;


		// Example: with rondas 5 and rondas_aux 3, norm_ronda is 0.6 and the animator is placed at
		// 0.4.
		anim_ronda.Play("play", 0, 1-norm_ronda);
		anim_ciclo.Play("play", 0, 1-norm_ciclo);	

		Debug.Log ("norm_ronda:"+norm_ronda+" norm_ciclo:"+norm_ciclo);
	}

	// Update is called once per frame
	void Update () {
	
		if (timerOn)
		{
			// Count-up never ends by itself; only the user's pause stops it.
			if(cuanta_atras==false)
			{
				time += Time.deltaTime;
			}
			else
			{
				time -= Time.deltaTime;

				// The segment change happens before pintar_tiempo, so the frame that crosses zero
				// already shows the next segment's full time.
				if (time <= 0)
				{
					fin_cuenta_atras ();
				}
			}

			pintar_tiempo();			
		}
	}

	public void pintar_tiempo()
	{
		// The cast applies before the division. Example: time 125.37 gives 2 minutes, 5 seconds
		// and 37 hundredths, shown as 02:05:37.
		int minutes = (int) time / 60;
		int seconds = (int) time % 60;
		int fraction = (int) (time * 100) % 100;
		
		//update the label value
		ui_text_tiempo.text = string.Format ("{0:00}:{1:00}:{2:00}", minutes, seconds, fraction);



		// Fraction of the current segment left. In free mode time grows past tiempo_cuanta_atras,
		// so the value goes above 1. Count-up benchmarks set no length, so their bar stays at 0.
		float normTime = tiempo_cuanta_atras == 0 ? 0 : time/tiempo_cuanta_atras;

		// Preparation and rests scale against their own lengths, so each bar runs from 1 down to 0
		// within its segment.
		if (estado == "preparacion")
		{
			normTime = time/tiempo_preparacion;
		}
		else if (estado == "descanso ronda")
		{
			normTime = time/tiempo_descanso_ronda;
		}
		else if (estado == "descanso ciclo")
		{
			normTime = time/tiempo_descanso_ciclo;
		}

		anim_tiempo.Play("play", 0, normTime);
	}



	

	//play pause 
	public void b_play()
	{
		// The screen is kept awake only while running; pause restores the system setting.
		if (timerOn)
		{
			pause();
		}
		else
		{
			play();

			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			ui_text_estado2.text = script_idioma.obj_lang["crono_estado_play"].str;
		}
	}
	
	void play()
	{
		timerOn = true; 

		//audio cancion
		audio.Play ();

		//cambio de boton play->pausa
		boton_playpause.sprite = sprite_pause;

		//animacion de los segundos
		anim_segundos.Play("play");
		// This is the only animator that runs in real time; the others are placed by pintar_tiempo
		// and pintar_ronda_ciclo.
		anim_segundos.speed = 1;
	}
	
	/// <summary>
	/// Runs for every stop: user pauses, restart, and the end of a countdown.
	/// </summary>
	void pause()
	{
		timerOn = false;
		//audio parado
		audio.Pause ();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		ui_text_estado2.text = script_idioma.obj_lang ["crono_estado_pausa"].str;

		//cambio de boton pausa->play
		boton_playpause.sprite = sprite_play;

		//parar la animacionde los segundos
		anim_segundos.speed = 0;

		//comprobar si es record
		bool is_record = script_records.comprobar_record (benchmark_actual, time);

		// The panel reads the old record with get_record before anything is saved; saving waits
		// for b_guardar_record.
		if (is_record)
		{
			as_voces.clip = clip_welldone;
			as_voces.Play ();

			ui_record_benchmark.text = benchmark_actual;
			ui_record_anterior.text  = script_records.get_record (benchmark_actual);
			ui_record_nuevo.text     = script_records.formatear_tiempo (time);

			panel_record.SetActive (true);
		}

		Debug.Log ("comprobar_record "+benchmark_actual+" "+time+" "+is_record);
	}

	/// <summary>
	/// Saves the stopped time, which stays fixed because the timer is paused while the record panel
	/// is open.
	/// </summary>
	public void b_guardar_record()
	{
		script_records.guardar_record (benchmark_actual, time);
	}
	
	/// <summary>
	/// pause runs first because Start resets the counters but not the running state.
	/// </summary>
	public void b_reiniciar()
	{
		pause ();

		Start ();
	}

	/// <summary>
	/// cargar_config already calls Start, and the Start that follows sees the loaded settings, as
	/// the benchmark path does.
	/// </summary>
	public void b_crono_libre(Button b)
	{
		Debug.Log ("b_crono_libre");

		benchmark_actual = string.Empty;

		cargar_config();

		crono_libre = true;

		b_config.interactable = true;

		Start ();

		mostrar_anuncio ();
	}

	/// <summary>
	/// Each benchmark keeps tiempo_preparacion and tiempo_descanso_ciclo from the last loaded
	/// config; only rounds, cycles, work time and round rest are set here.
	/// </summary>
	public void b_benchmark_comenzar(Button b)
	{
		int tiempo_min = 0;
		int tiempo_desc_ronda = 0;

		crono_libre = false;

		rondas = 0;
		ciclos = 0;

		cuanta_atras = true;

		ui_color = string.Empty;
		//desactivar boton de config
		b_config.interactable = false;
		
		b_benchmark_aux = b;

		string nombre_benchmark = b.transform.parent.name;

		// Drops the first 11 characters of the parent object's name, so that name must be at least
		// 11 characters long or Substring throws.
		nombre_benchmark = nombre_benchmark.Substring (11);

		ui_text_ejercicio.text = nombre_benchmark;

		Debug.Log ("NOMBRE:" + nombre_benchmark);

		// Countdown entries set rounds, cycles and minutes; the others switch to count-up and pick
		// a color. Example: BARBARA runs five 300-second rounds with four 180-second rests and
		// then finishes, since ciclos 1 is used up during preparation.
		if (nombre_benchmark == "BARBARA")
		{
			ciclos = 1;
			rondas = 5;

			tiempo_min = 5;
			tiempo_desc_ronda = 3;
			
		}
		else if(nombre_benchmark == "CHELSEA")
		{
			ciclos = 1;
			rondas = 1;
			
			tiempo_min = 30;
		}
		else if(nombre_benchmark == "MARY")
		{
			ciclos = 1;
			rondas = 1;
			
			tiempo_min = 20;
		}
		else if(nombre_benchmark == "CINDY")
		{
			ciclos = 1;
			rondas = 1;
			
			tiempo_min = 20;
		}
		else if(nombre_benchmark == "ANNIE")
		{
			cuanta_atras = false;
		}
		else if(nombre_benchmark == "NICOLE")
		{
			ciclos = 1;
			rondas = 1;
			
			tiempo_min = 20;
		}
		else if(nombre_benchmark == "ANGIE")
		{
			cuanta_atras = false;
		}
		else if(nombre_benchmark == "EVA")
		{
			cuanta_atras = false;
			ui_color = "amarillo";
		}
		else if(nombre_benchmark == "HELEN")
		{
			cuanta_atras = false;
			ui_color = "amarillo";
		}
		else if(nombre_benchmark == "KELLY")
		{
			cuanta_atras = false;
			ui_color = "amarillo";
		}
		else if(nombre_benchmark == "KAREN")
		{
			cuanta_atras = false;
			ui_color = "amarillo";
		}
		else if(nombre_benchmark == "AMANDA")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "JACKIE")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "DIANE")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "FRAN")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "ELIZABETH")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "NANCY")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "LYNNE")
		{
			cuanta_atras = false;
			ui_color = "naranja";
		}
		else if(nombre_benchmark == "ISABEL")
		{
			cuanta_atras = false;
			ui_color = "rojo";
		}
		else if(nombre_benchmark == "LINDA")
		{
			cuanta_atras = false;
			ui_color = "rojo";
		}
		else if(nombre_benchmark == "GRACE")
		{
			cuanta_atras = false;
			ui_color = "rojo";
		}

		// Minutes become seconds. Count-up entries leave 0, which pintar_tiempo treats as an empty
		// bar.
		tiempo_cuanta_atras = tiempo_min*60;

		tiempo_descanso_ronda = tiempo_desc_ronda*60;


		benchmark_actual = nombre_benchmark;



		/******************** animaciones ***************/


		ui_b_atras.GetComponent<Animator> ().Play ("amarillo_vuelta");
		ui_b_menu.GetComponent<Animator> ().Play ("amarillo_vuelta");

		// Start runs after all fields are set, so counters and display pick up this benchmark's
		// values.
		Start ();

		mostrar_anuncio ();
	}

	public void b_atras(Button b)
	{
		Debug.Log ("B-ATRAS CRONOMETRO");

		// Stops inline rather than through pause, so leaving runs no record check and plays no
		// voice.
		timerOn = false;
		audio.Pause();
		boton_playpause.sprite = sprite_play;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		Start ();

		//B-ATRAS desaparecer
		b.transform.parent.GetComponent<Animator>().Play ("desaparecer");

		//BENCHMARK aparece
		if (crono_libre)
		{
			// GameObject.Find matches objects by name and returns only active ones.
			GameObject.Find ("p_Menu Principal").GetComponent<Animator>().Play("aparecer");

			GameObject.Find ("b-atras").transform.FindChild("grafico").GetComponent<Animator>().Play ("desaparecer");
		}
		else
		{
			// Needs b_benchmark_aux from b_benchmark_comenzar, because crono_libre is false only
			// after that call.
			b_benchmark_aux.transform.parent.GetComponent<Animator>().Play ("aparecer");

			ui_b_atras.GetComponent<Animator>().Play (ui_color);
			ui_b_menu.GetComponent<Animator>().Play (ui_color);
		}
	}

	public void b_config_panel(bool b)
	{
		// Opening shows the option block that matches the current mode; closing saves and
		// restarts.
		if (b)
		{
			panel_config.SetActive(true);
			
			if (cuanta_atras)
			{
				desactivar_opciones.SetActive(false);
			}
			else
			{
				desactivar_opciones.SetActive(true);
			}
		}
		else
		{
			// guardar_config reloads through cargar_config, which calls Start, so the Start below
			// runs a second time with the same values.
			guardar_config();
			panel_config.SetActive(false);
			Start();
		}
	}

	public void b_config_tipo(Button b)
	{
		// Changes the live mode at once but writes nothing to PlayerPrefs until the panel is
		// closed through guardar_config.
		if (cuanta_atras) {
			cuanta_atras = false;
			
			b.transform.parent.GetComponent<InputField> ().text = script_idioma.obj_lang ["crono_tipo_libre"].str;

			desactivar_opciones.SetActive (true);
		} else {
			cuanta_atras = true;
			
			b.transform.parent.GetComponent<InputField> ().text = script_idioma.obj_lang ["crono_tipo_custom"].str;

			desactivar_opciones.SetActive (false);
		}
	}

	void cargar_config()
	{

		Debug.Log ("cargar_config()");
		// A missing key or "LIBRE" means count-up; any other stored string means countdown.
		if (!PlayerPrefs.HasKey ("crono_tipo") || PlayerPrefs.GetString ("crono_tipo") == "LIBRE") {
			cuanta_atras = false;
			
			ui_config_tipo_crono.text = script_idioma.obj_lang ["crono_tipo_libre"].str;

			ui_text_ejercicio.text = script_idioma.obj_lang ["crono_tipo_libre"].str;
		} else {
			cuanta_atras = true;
			
			ui_config_tipo_crono.text = script_idioma.obj_lang ["crono_tipo_custom"].str;

			ui_text_ejercicio.text = script_idioma.obj_lang ["crono_tipo_custom"].str;
		}
		
		// Defaults for missing keys: preparation 3 s, work 60 s, 1 round, round rest 10 s, 1
		// cycle, cycle rest 20 s.
		if (PlayerPrefs.HasKey ("crono_tiempo_preparacion")) {
			tiempo_preparacion = PlayerPrefs.GetInt ("crono_tiempo_preparacion");
		} else {
			tiempo_preparacion = 3;
		}
		
		if (PlayerPrefs.HasKey ("crono_tiempo_cuanta_atras"))
		{
			tiempo_cuanta_atras = PlayerPrefs.GetInt ("crono_tiempo_cuanta_atras");
			Debug.Log ("tiempo_cuanta_atras:"+tiempo_cuanta_atras);
		} else {
			tiempo_cuanta_atras = 60;
		}
		
		if (PlayerPrefs.HasKey ("crono_rondas")) {
			rondas = PlayerPrefs.GetInt ("crono_rondas");
		} else {
			rondas = 1;
		}
		
		if (PlayerPrefs.HasKey ("crono_tiempo_descanso_ronda")) {
			tiempo_descanso_ronda = PlayerPrefs.GetInt ("crono_tiempo_descanso_ronda");
		} else {
			tiempo_descanso_ronda = 10;
		}
		
		if (PlayerPrefs.HasKey ("crono_ciclos")) {
			ciclos = PlayerPrefs.GetInt ("crono_ciclos");
		} else {
			ciclos = 1;
		}
		
		if (PlayerPrefs.HasKey ("crono_tiempo_descanso_ciclo")) {
			tiempo_descanso_ciclo = PlayerPrefs.GetInt ("crono_tiempo_descanso_ciclo");
		} else {
			tiempo_descanso_ciclo = 20;
		}
		
		// Refills the fields from the values just loaded, so after a save they show what was
		// stored.
		ui_config_tiempo_preparacion.text = tiempo_preparacion.ToString ();
		
		ui_config_tiempo_ronda.text = tiempo_cuanta_atras.ToString ();
		ui_config_num_rondas.text = rondas.ToString ();
		ui_config_rest_rondas.text = tiempo_descanso_ronda.ToString ();
		
		ui_config_num_ciclos.text = ciclos.ToString ();
		ui_config_rest_ciclos.text = tiempo_descanso_ciclo.ToString ();
		
		Debug.Log ("cuanta_atras:" + cuanta_atras);
		
		// Start applies the new settings to the counters and display.
		Start ();
	}

	void guardar_config()
	{
		Debug.Log ("guardar_config():");

		// The mode is stored as text that cargar_config reads back; "PERSONALIZADO" is simply any
		// value other than "LIBRE".
		if (cuanta_atras) {
			PlayerPrefs.SetString ("crono_tipo", "PERSONALIZADO");
		} else {
			PlayerPrefs.SetString ("crono_tipo", "LIBRE");
		}
		
		// An empty or non-numeric field keeps its current value, and the rest are still saved.
		tiempo_preparacion = leer_campo (ui_config_tiempo_preparacion, tiempo_preparacion);

		// Example: a work field of "abc" keeps tiempo_cuanta_atras at its current 60 and still
		// saves it.
		tiempo_cuanta_atras = leer_campo (ui_config_tiempo_ronda, tiempo_cuanta_atras);
		Debug.Log ("tiempo_cuanta_atras:"+tiempo_cuanta_atras);
		rondas = leer_campo (ui_config_num_rondas, rondas);
		tiempo_descanso_ronda = leer_campo (ui_config_rest_rondas, tiempo_descanso_ronda);

		ciclos = leer_campo (ui_config_num_ciclos, ciclos);
		tiempo_descanso_ciclo = leer_campo (ui_config_rest_ciclos, tiempo_descanso_ciclo);
		
		
		
		PlayerPrefs.SetInt ("crono_tiempo_preparacion", tiempo_preparacion);
		
		PlayerPrefs.SetInt ("crono_tiempo_cuanta_atras", tiempo_cuanta_atras);
		PlayerPrefs.SetInt ("crono_rondas", rondas);
		PlayerPrefs.SetInt ("crono_tiempo_descanso_ronda", tiempo_descanso_ronda);
		
		PlayerPrefs.SetInt ("crono_ciclos", ciclos);
		PlayerPrefs.SetInt ("crono_tiempo_descanso_ciclo", tiempo_descanso_ciclo);
		
		// Reloading from PlayerPrefs rebuilds all fields and restarts the run from what was just
		// stored.
		cargar_config ();
	}

	int leer_campo(InputField campo, int actual)
	{
		int valor;
		// Accepts any int that parses, including zero or negative values; only text that does not
		// parse keeps the current value.
		return int.TryParse (campo.text, out valor) ? valor : actual;
	}

	public void b_audio()
	{
		// The stored value is 1 for sound on and 0 for muted, the encoding Start reads back.
		if (audio_cancion.mute)
		{
			audio_cancion.mute = false;

			PlayerPrefs.SetInt("audio_cancion", 1);
			
			img_cancion.sprite = img_off;
		}
		else
		{
			audio_cancion.mute = true;

			PlayerPrefs.SetInt("audio_cancion", 0);
			
			img_cancion.sprite = img_on;
		}
	}
}
