/*
 * End-to-end checks of the app's user-facing jobs. Each test starts the app in its own temporary
 * folder through the base class. It drives the scene with click, type, wait and gui commands, then
 * reads back widget text, animator states, saved preferences, files in the folder or the printed
 * console output. Waits are in seconds and often bracket a change from both sides, as with 0.9
 * then 0.2 around a step that lands near one second. Tests that need the network first start the
 * local sign-in and download server, whose folder receives uploads and serves files.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of the app, through the scene and the commands of the start.</summary>
public class JobTests : AppTest
{
    [Fact]
    public void Language_FirstStartAsksThenLaterStartPaintsSavedLanguage()
    {
        // Without picking a language, the first start stops at the language canvas with the menu
        // hidden.
        Start(pickLanguage: false);
        Assert.True(Active("canvas_idioma"));
        Assert.False(Active("canvas_menu"));
        // After Spanish is chosen, the menu stays hidden through 0.9 seconds and shows by 1.1, so
        // the switch lands inside that window.
        Run("click canvas_idioma/b_es", "wait 0.9");
        Assert.False(Active("canvas_menu"));
        Run("wait 0.2");
        Assert.True(Active("canvas_menu"));
        Assert.Equal("Entrenamiento", Text("idioma/menu_titulo"));
        Assert.Equal("Mira el vídeo antes de empezar.", Text("canvas_menu/benchmarks/p_benchmarkCINDY/nota_video"));
        // Every child label except crono_ejercicio must get a non-empty Spanish text.
        var labels = Scene.Find("idioma").transform;
        Assert.All(Enumerable.Range(0, labels.childCount).Select(labels.GetChild).Where(t => t.name != "crono_ejercicio"),
            t => Assert.NotEqual("", t.GetComponent<Text>().text));

        // With the choice saved, a second start skips the language canvas and paints Spanish at
        // once.
        Start(pickLanguage: false);
        Assert.False(Active("canvas_idioma"));
        Assert.Equal("Cronómetro", Text("idioma/menu_crono"));
    }

    [Fact]
    public void Profile_SavedFieldsComeBackAndNameGreets()
    {
        Start();
        // The name and weight persist only through the save button; the next start reads them
        // back, and the greeting embeds the name.
        Run("type canvas_menu/perfil/ui_perfil_nombre Ana", "type canvas_menu/perfil/ui_perfil_peso 60",
            "click canvas_menu/perfil/b_guardar_perfil");
        Start();
        Assert.Equal("Ana", Text("canvas_menu/perfil/ui_perfil_nombre"));
        Assert.Equal("60", Text("canvas_menu/perfil/ui_perfil_peso"));
        Assert.Equal("Hi Ana, let's train!", Text("idioma/menu_frase"));
    }

    [Fact]
    public void OptionTabs_OpeningOneClosesTheOpenOthers()
    {
        Start();
        // Opening language after user leaves language appearing and user disappearing, while the
        // never-touched records tab keeps an empty animator state.
        Run("click canvas_menu/opciones/usuario/tab/abrir", "click canvas_menu/opciones/lenguaje/tab/abrir");
        Assert.Equal("aparecer", Get<Animator>("canvas_menu/opciones/lenguaje/panel_idioma").state);
        Assert.Equal("desaparecer", Get<Animator>("canvas_menu/opciones/usuario/panel_usuario").state);
        Assert.Equal("", Get<Animator>("canvas_menu/opciones/records_mundiales/panel_records_mundiales").state);
    }

    [Fact]
    public void About_ShowsThenHidesASecondLater()
    {
        Start();
        // About opens its panel and fades the main menu; after the hide button the panel is still
        // active at 0.9 seconds and gone by 1.1.
        Run("click canvas_menu/p_Menu Principal/b_acerca_de");
        Assert.True(Active("canvas_menu/menu/p_acerca_de"));
        Assert.Equal("desaparecer", Get<Animator>("canvas_menu/p_Menu Principal").state);
        Run("click canvas_menu/menu/p_acerca_de/b_acerca_de_desaparecer", "wait 0.9");
        Assert.True(Active("canvas_menu/menu/p_acerca_de"));
        Run("wait 0.2");
        Assert.False(Active("canvas_menu/menu/p_acerca_de"));
    }

    [Fact]
    public void FreeTimer_CountsUpPausesResetsAndGoesBack()
    {
        Start();
        // At 2.05 seconds the time reads 00:02. A second press of play pauses, so one more second
        // leaves it unchanged and the status reads Paused.
        Run("click canvas_menu/p_Menu Principal/b_crono_libre", "click " + Crono + "b_play", "wait 2.05");
        Assert.StartsWith("00:02", Text(Crono + "ui_text_tiempo"));
        Run("click " + Crono + "b_play", "wait 1");
        Assert.StartsWith("00:02", Text(Crono + "ui_text_tiempo"));
        Assert.Equal("Paused", Text(Crono + "ui_text_estado2"));
        Run("click " + Crono + "b_reiniciar");
        Assert.Equal("00:00:00", Text(Crono + "ui_text_tiempo"));
        Run("click " + Crono + "b_atras");
        Assert.Equal("aparecer", Get<Animator>("canvas_menu/p_Menu Principal").state);
        Assert.Equal("desaparecer", Get<Animator>("canvas_menu/b-atras/grafico").state);
    }

    [Fact]
    public void CustomCountdown_SavesConfigAndRunsToTheEnd()
    {
        Start();
        // Preparation is 1 and round time 2, and the other four fields are 1. The round time is
        // what is stored under crono_tiempo_cuanta_atras, and saving closes the panel and marks it
        // Custom.
        ConfigureCountdown("1", "2", "1", "1", "1", "1");
        Assert.Equal(2, PlayerPrefs.GetInt("crono_tiempo_cuanta_atras"));
        Assert.Equal("Custom", Text(Crono + "panel_config/ui_config_tipo_crono"));
        Assert.False(Active(Crono + "panel_config"));
        // By 1.5 seconds the one-second preparation is over and the start voice plays; 2 more
        // seconds pass the 2-second round and reach Finished.
        Run("click " + Crono + "b_play", "wait 1.5");
        Assert.Equal("Go!", Text(Crono + "ui_text_estado"));
        Assert.Equal("clip_start", Timer.as_voces.clip.name);
        Run("wait 2");
        Assert.Equal("Finished", Text(Crono + "ui_text_estado"));
        Assert.Equal("clip_finish", Timer.as_voces.clip.name);
    }

    [Fact]
    public void Benchmark_SetsUpWorkoutAndStoresANewRecord()
    {
        Start();
        // Starting BARBARA loads 5 rounds, 1 cycle, a 300-second countdown and 180-second rest
        // into the timer, and locks the config button.
        Run("click canvas_menu/benchmarks/p_benchmarkBARBARA/comenzar");
        Assert.Equal("BARBARA", Text(Crono + "ui_text_ejercicio"));
        Assert.Equal((5, 1, 300, 180, true), (Timer.rondas, Timer.ciclos, Timer.tiempo_cuanta_atras, Timer.tiempo_descanso_ronda, Timer.cuanta_atras));
        Assert.False(Get<Button>(Crono + "b_config").interactable);

        // FRAN is timed for about 2 seconds and stopped; with no stored record the previous time
        // shows 00:00:00, and saving closes the panel and updates FRAN's row.
        Run("click canvas_menu/benchmarks/p_benchmarkFRAN/comenzar", "click " + Crono + "b_play", "wait 2.05", "click " + Crono + "b_play");
        Assert.True(Active(Crono + "panel_record"));
        Assert.Equal("00:00:00", Text(Crono + "panel_record/ui_record_anterior"));
        Assert.StartsWith("00:02", Text(Crono + "panel_record/ui_record_nuevo"));
        Run("click " + Crono + "panel_record/b_guardar_record");
        Assert.False(Active(Crono + "panel_record"));
        Assert.StartsWith("00:02", Text("canvas_menu/records/FRAN/Text"));
    }

    [Fact]
    public void Records_ListShowsBestTimesAndDeleteClearsOne()
    {
        Start();
        // The record is stored between two starts so the second start builds the list from it;
        // 95.5 seconds reads as minutes, seconds and hundredths, 01:35:50.
        PlayerPrefs.SetFloat("BENCHMARK_GRACE", 95.5f);
        Start();
        Assert.Equal("01:35:50", Text("canvas_menu/records/GRACE/Text"));
        Assert.Equal("00:00:00", Text("canvas_menu/records/FRAN/Text"));
        // Deleting zeroes the row and removes the key rather than storing zero.
        Run("click canvas_menu/records/GRACE/borrar");
        Assert.Equal("00:00:00", Text("canvas_menu/records/GRACE/Text"));
        Assert.False(PlayerPrefs.HasKey("BENCHMARK_GRACE"));
    }

    [Fact]
    public void Song_MuteIsRememberedByTheNextStart()
    {
        Start();
        // The mute toggle survives restarts both ways, and while muted the button sprite is
        // img_on.
        Assert.False(Timer.audio_cancion.mute);
        Run("click " + Crono + "b_audio");
        Start();
        Assert.True(Timer.audio_cancion.mute);
        Assert.Equal("img_on", Timer.img_cancion.sprite.name);
        Run("click " + Crono + "b_audio");
        Start();
        Assert.False(Timer.audio_cancion.mute);
    }

    [Fact]
    public void Calendar_MarkTodayRecordsIt()
    {
        Start();
        // With no progress file all 28 cells are off; marking today writes exactly one line, and
        // t1 shows the day 28 days back as day/month.
        Assert.All(Enumerable.Range(0, 28), i => Assert.Equal("dia_off", Get<Image>("canvas_menu/calendario/dia" + i).sprite.name));
        Run("click canvas_menu/calendario/marcar_hoy");
        Assert.Equal(new[] { DateTime.Now.Date.ToString() }, File.ReadAllLines(Path.Combine(dir, "progreso.txt")));
        Assert.Equal(DateTime.Now.AddDays(-28).Day + "/" + DateTime.Now.AddDays(-28).Month, Text("canvas_menu/calendario/t1"));
    }

    [Fact]
    public void WorkoutOfTheDay_SavesSelectedExercisesAndShowsThem()
    {
        Start();
        const string list = "canvas_menu/wod/contenedor/";
        Assert.Equal(18, Scene.Find("canvas_menu/wod/contenedor").transform.childCount);
        Assert.Equal("Pull-ups", Text(list + "b-workout1/ejercicio"));
        // Saving with nothing selected writes no wod.txt.
        Run("click canvas_menu/wod/b_guardar_wod");
        Assert.False(File.Exists(Path.Combine(dir, "wod.txt")));

        // Workouts 1, 3 and 4 are selected and the falsete child of 4 unselects it, so the saved
        // workout holds Pull-ups and Air squats, and today is logged as progress.
        Run("click " + list + "b-workout1", "click " + list + "b-workout3", "click " + list + "b-workout4", "click " + list + "b-workout4/falsete",
            "click canvas_menu/wod/b_guardar_wod");
        Assert.Contains(DateTime.Now.Date.ToString(), File.ReadAllText(Path.Combine(dir, "progreso.txt")));
        Start();
        // After a restart the entry shows the date part of today's date string; opening it lists
        // the exercises in order and puts the options popup in repetitions.
        Assert.Equal(DateTime.Now.Date.ToString().Split(' ')[0], Text("canvas_menu/wod/contenedor_menu/wod_guardado_0/FECHA"));
        Run("click canvas_menu/wod/contenedor_menu/wod_guardado_0/Text");
        var popup = Scene.Find("canvas_menu/wod/contenedor_popup").transform;
        Assert.Equal(new[] { "Pull-ups", "Air squats" }, Enumerable.Range(0, popup.childCount).Select(i => popup.GetChild(i).FindChild("ejercicio").GetComponent<Text>().text));
        Assert.Equal("repeticiones", Get<Animator>("canvas_menu/wod/popup_opciones").state);
    }

    [Fact]
    public void Video_DownloadsAfterAnAdThenPlays()
    {
        // A press shows an ad, and within 0.1 seconds video1.mp4 is copied from the server folder
        // into the app folder and the curtain hides; a second press plays the local copy.
        File.WriteAllText(Path.Combine(StartServer(), "video1.mp4"), "movie");
        Start();
        Assert.Contains("Ad shown", Run("click canvas_menu/videos/video1/videoPressed", "wait 0.1"));
        Assert.Equal("movie", File.ReadAllText(Path.Combine(dir, "video1.mp4")));
        Assert.False(Active("canvas_menu/videos/video1/cortina"));
        Assert.Contains("PlayFullScreenMovie: " + Path.Combine(dir, "video1.mp4"), Run("click canvas_menu/videos/video1/videoPressed"));
    }

    [Fact]
    public void Video_FailedDownloadBringsTheButtonBack()
    {
        // With nothing served, the download fails: the download button returns, the loading
        // indicator hides and no file is left.
        StartServer();
        Start();
        Run("click canvas_menu/videos/video1/videoPressed", "wait 0.1");
        Assert.True(Active("canvas_menu/videos/video1/descargar"));
        Assert.False(Active("canvas_menu/videos/video1/cargando"));
        Assert.False(File.Exists(Path.Combine(dir, "video1.mp4")));
    }

    [Fact]
    public void Ads_TimerAdButtonAndGuiButtonShowAds()
    {
        Start();
        Assert.Contains("Ad shown: video", Run("click canvas_menu/p_Menu Principal/b_crono_libre"));
        Assert.Contains("Ad shown", Run("click ads_bravanix/mostrar_anuncio"));
        Assert.Contains("Show Ad", Player.guiButtons);
        // The GUI button label follows ad readiness, reading Waiting... after a frame with no ad
        // ready.
        UnityEngine.Advertisements.Advertisement.ready = false;
        Run("wait 0.02");
        Assert.Contains("Waiting...", Player.guiButtons);
        UnityEngine.Advertisements.Advertisement.ready = true;
        Assert.Contains("Ad shown", Run("gui Show Ad"));
    }

    [Fact]
    public void RemoveAds_UnpaidKeepsAdsOwnedMakesPro()
    {
        Start();
        // Without an owned product the purchase fails and the app stays non-pro; once quitarads is
        // owned, the same press turns pro, hides the option and labels it PRO.
        Assert.Contains("OnPurchaseFailed", Run("click canvas_menu/opciones/quitar_ads"));
        Assert.False(Get<main_ads>("ads_bravanix").versionPro);
        Assert.Equal("Remove ads", Text("canvas_menu/opciones/quitar_ads/opc_quitaranuncios"));

        UnityPurchasing.owned.Add("quitarads");
        Run("click canvas_menu/opciones/quitar_ads");
        Assert.True(Get<main_ads>("ads_bravanix").versionPro);
        Assert.False(Active("canvas_menu/opciones/quitar_ads"));
        Assert.Equal("PRO", Text("canvas_menu/opciones/quitar_ads/opc_quitaranuncios"));
    }

    [Fact]
    public void SignUp_SendsTheValuesToTheServer()
    {
        var folder = StartServer();
        Start();
        Assert.Equal("aparecer", Get<Animator>("canvas_menu/login/ventanaLogin").state);
        // The name holds an ampersand and an apostrophe, and it must reach the server intact in
        // the tab-separated line.
        var sent = Run("type canvas_menu/login/nombre Ana & Jon's", "click canvas_menu/login/setName", "type canvas_menu/login/edad 30",
            "click canvas_menu/login/setEdad", "click canvas_menu/login/setGenero/mujer", "click canvas_menu/login/setForma/buena",
            "click canvas_menu/login/setNivel/avanzado", "click canvas_menu/login/saveUserValues", "wait 1.1");
        Assert.Equal("Ana & Jon's\t30\tmujer\tbuena\tavanzado\n", File.ReadAllText(Path.Combine(folder, "signins.txt")));
        Assert.Contains("https://", sent);
        Assert.DoesNotContain("Not saved", sent);

        // On the next start the username is kept and the start window appears instead of login.
        Start();
        Assert.Equal("Ana & Jon's", PlayerPrefs.GetString("username"));
        Assert.Equal("aparecer", Get<Animator>("canvas_menu/login/ventanaInicio").state);
        Assert.Equal("", Get<Animator>("canvas_menu/login/ventanaLogin").state);
    }

    [Fact]
    public void OpenLink_HandsTheAddressToTheDevice()
    {
        Start();
        Assert.Contains("OpenURL: https://example.org/rate", Run("click canvas_menu/opciones/valorar"));
    }

    [Fact]
    public void Clock_WritesTheTime()
    {
        Start();
        // The clock is sampled before and after the wait, so a minute rollover during it still
        // matches.
        var before = DateTime.Now;
        Run("wait 0.02");
        Assert.Contains(Text("canvas_menu/clock/ClockText"), new[] { before.ToString("H:mm"), DateTime.Now.ToString("H:mm") });
    }
}
