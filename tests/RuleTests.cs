/*
 * Rule-level checks behind the jobs, one class per script, reusing the start-and-command harness
 * of the base class. They pin down exact sequences and boundaries: the countdown's phase and
 * counter order, default and saved config values, record comparison and time format, which
 * calendar lines are drawn and kept, duplicate and truncated workout saves, the ad counter cycle,
 * the language cycle and the restore answer per platform.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on, grouped by script.</summary>
public class TimerRules : AppTest
{
    [Fact]
    public void Countdown_RoundsAndCyclesRunInOrderWithCountersAndVoices()
    {
        Start();
        // Preparation is 1, rounds last 2, with two rounds, 1-second round rest, two cycles and
        // 1-second cycle rest. Polling every 0.02 seconds for at most 1000 steps, and keeping only
        // changed snapshots, gives one entry per phase with its voice and its rounds and cycles
        // labels.
        ConfigureCountdown("1", "2", "2", "1", "2", "1");
        Run("click " + Crono + "b_play");
        var steps = new List<string>();
        for (var i = 0; i < 1000 && Timer.estado != "fin"; i++)
        {
            Run("wait 0.02");
            var step = Timer.estado + " " + Timer.as_voces.clip?.name + " " + Text(Crono + "ui_text_rondas") + " " + Text(Crono + "ui_text_ciclos");
            if (steps.LastOrDefault() != step) steps.Add(step);
        }
        Assert.Equal(new[]
        {
            "preparacion  2 2", "play clip_start 1 1", "descanso ronda clip_rest 1 1", "play clip_go 0 1", "descanso ciclo clip_rest 2 0",
            "play clip_go 1 0", "descanso ronda clip_rest 1 0", "play clip_go 0 0", "fin clip_finish 0 0",
        }, steps);
    }

    [Fact]
    public void Config_DefaultsWhenNoneSavedThenTheSavedValues()
    {
        Start();
        Run("click canvas_menu/p_Menu Principal/b_crono_libre");
        // With nothing saved the panel shows Free 3 60 1 10 1 20; after a saved custom config, a
        // restart shows those values and the Get ready status.
        Assert.Equal("Free 3 60 1 10 1 20", ConfigFields());
        ConfigureCountdown("5", "40", "4", "15", "2", "30");
        Start();
        Run("click canvas_menu/p_Menu Principal/b_crono_libre");
        Assert.Equal("Custom 5 40 4 15 2 30", ConfigFields());
        Assert.Equal("Get ready", Text(Crono + "ui_text_estado"));
    }

    static string ConfigFields() => string.Join(" ", new[] { "tipo_crono", "tiempo_preparacion", "tiempo_ronda", "num_rondas", "rest_rondas", "num_ciclos", "rest_ciclos" }
        .Select(f => Text(Crono + "panel_config/ui_config_" + f)));

    [Fact]
    public void Config_AnEmptyOrNonNumericFieldKeepsItsValueAndTheRestAreSaved()
    {
        Start();
        // x for rounds and an empty round rest are skipped without an exception, leaving 1 and 10,
        // while preparation 5 and cycles 2 are saved and the panel closes.
        Assert.DoesNotContain("Exception", ConfigureCountdown("5", "40", "x", "", "2", "30"));
        Assert.Equal((5, 1, 10, 2), (PlayerPrefs.GetInt("crono_tiempo_preparacion"), PlayerPrefs.GetInt("crono_rondas"),
            PlayerPrefs.GetInt("crono_tiempo_descanso_ronda"), PlayerPrefs.GetInt("crono_ciclos")));
        Assert.False(Active(Crono + "panel_config"));
    }

    [Fact]
    public void BackFromABenchmark_ShowsItsPanelAgain()
    {
        Start();
        // Back from a benchmark returns to that benchmark's panel with the back button in
        // amarillo, not to the main menu.
        Run("click canvas_menu/benchmarks/p_benchmarkEVA/comenzar", "click " + Crono + "b_atras");
        Assert.Equal("aparecer", Get<Animator>("canvas_menu/benchmarks/p_benchmarkEVA").state);
        Assert.Equal("amarillo", Get<Animator>("canvas_menu/b-atras").state);
        Assert.NotEqual("aparecer", Get<Animator>("canvas_menu/p_Menu Principal").state);
    }
}

public class RecordRules : AppTest
{
    [Fact]
    public void ComprobarRecord_LowerIsBetterAndZeroIsNoRecord()
    {
        Start();
        var records = Get<main_records>("canvas_menu/records");
        // With no stored time, any positive time is a record; against a stored 100, lower wins and
        // higher or zero loses. A stored zero counts as empty, and an unknown name never scores.
        // 125.37 seconds formats as 02:05:37.
        Assert.True(records.comprobar_record("FRAN", 50));
        PlayerPrefs.SetFloat("BENCHMARK_FRAN", 100);
        Assert.True(records.comprobar_record("FRAN", 90));
        Assert.False(records.comprobar_record("FRAN", 110));
        Assert.False(records.comprobar_record("FRAN", 0));
        PlayerPrefs.SetFloat("BENCHMARK_FRAN", 0);
        Assert.True(records.comprobar_record("FRAN", 110));
        Assert.False(records.comprobar_record("MY RUN", 10));
        Assert.Equal("02:05:37", records.formatear_tiempo(125.37f));
    }
}

public class CalendarRules : AppTest
{
    static string Day(int ago) => DateTime.Now.AddDays(-ago).Date.ToString();

    [Fact]
    public void DrawsTheDaysBeforeTodayAndDropsOlderOnesAtTheNextSave()
    {
        // The lines are 1 day ago twice, an empty line, 16, 28 and 29 days ago, and today. The
        // cell index is 28 minus days ago, so cells 0, 12 and 27 light, while today and 29 days
        // are not drawn.
        File.WriteAllLines(Path.Combine(dir, "progreso.txt"), new[] { Day(1), "", Day(1), Day(16), Day(28), Day(29), Day(0) });
        Start();
        var on = Enumerable.Range(0, 28).Where(i => Get<Image>("canvas_menu/calendario/dia" + i).sprite.name == "dia_on");
        Assert.Equal(new[] { 0, 12, 27 }, on);
        Assert.Equal(DateTime.Now.AddDays(-16).Day + "/" + DateTime.Now.AddDays(-16).Month, Text("canvas_menu/calendario/t2"));
        // Saving keeps one line per date from today back to 28 days, dropping the blank, the
        // duplicate and the 29-day line; file order is not asserted.
        Run("click canvas_menu/calendario/marcar_hoy");
        Assert.Equal(new[] { Day(0), Day(1), Day(16), Day(28) }.OrderBy(d => d), File.ReadAllLines(Path.Combine(dir, "progreso.txt")).OrderBy(d => d));
    }
}

public class WodRules : AppTest
{
    [Fact]
    public void SavingTwiceOnOneDayKeepsOneEntryAndATruncatedFileIsIgnored()
    {
        Start();
        const string list = "canvas_menu/wod/contenedor/";
        // Two saves on one day with different selections leave a single entry, the later Push-ups,
        // and one menu row.
        Run("click " + list + "b-workout0", "click canvas_menu/wod/b_guardar_wod", "click " + list + "b-workout0/falsete",
            "click " + list + "b-workout2", "click canvas_menu/wod/b_guardar_wod");
        var wod = Get<main_wod>("canvas_menu/wod");
        Assert.Equal("Push-ups", Assert.Single(wod.wods.Values.Cast<string>()));
        Assert.Equal(1, Scene.Find("canvas_menu/wod/contenedor_menu").transform.childCount);

        var file = Path.Combine(dir, "wod.txt");
        // Cutting the file to its first 8 bytes and reloading keeps the entry already loaded.
        File.WriteAllBytes(file, File.ReadAllBytes(file)[..8]);
        wod.Load();
        Assert.Equal("Push-ups", Assert.Single(wod.wods.Values.Cast<string>()));
    }
}

public class AdRules : AppTest
{
    main_ads Ads => Get<main_ads>("ads_bravanix");

    [Fact]
    public void AnAdAtZeroThenPressesWithoutUpToTheLimit()
    {
        Start();
        // The Select is lazy, so the five clicks run while Assert.Equal enumerates it. An ad shows
        // at counter 0, then presses count 2 and 3, the fourth wraps to 0 with no ad, and the
        // fifth shows again.
        var shown = Enumerable.Range(0, 5).Select(_ => (Run("click canvas_menu/p_Menu Principal/b_crono_libre").Contains("Ad shown"), Ads.contador_ads));
        Assert.Equal(new[] { (true, 1), (false, 2), (false, 3), (false, 0), (true, 1) }, shown);
    }

    [Fact]
    public void ASkippedAdResetsTheCounter()
    {
        Start();
        // A skipped ad leaves the counter at 0 for both the timer and the video press.
        Advertisement.result = ShowResult.Skipped;
        Run("click canvas_menu/p_Menu Principal/b_crono_libre", "wait 0.02");
        Assert.Equal(0, Ads.contador_ads);
        Run("click canvas_menu/videos/video1/videoPressed", "wait 0.02");
        Assert.Equal(0, Ads.contador_ads);
    }

    [Fact]
    public void NoAdReadyLeavesTheVideoPressDoingNothing()
    {
        Start();
        // With no ad ready, the video press shows nothing, counts nothing and never starts
        // loading.
        Advertisement.ready = false;
        Assert.DoesNotContain("Ad shown", Run("click canvas_menu/videos/video1/videoPressed", "wait 0.1"));
        Assert.Equal(0, Ads.contador_ads);
        Assert.True(Active("canvas_menu/videos/video1/descargar"));
        Assert.False(Active("canvas_menu/videos/video1/cargando"));
    }
}

public class LanguageRules : AppTest
{
    [Fact]
    public void TheSavedLanguageIsPaintedAtStart()
    {
        // Each language is set after one start and read by the next; fr shows the English title.
        foreach (var (lang, title) in new[] { ("eu", "Entrenamendua"), ("es", "Entrenamiento"), ("fr", "Workout") })
        {
            Start();
            PlayerPrefs.SetString("lang", lang);
            Start();
            Assert.Equal(title, Text("idioma/menu_titulo"));
        }
    }

    [Fact]
    public void TheChangeButtonCyclesEuEsEn()
    {
        Start();
        // As in the ad test, the three presses happen during the assertion, stepping from English
        // to eu, es and back to en.
        var cycle = Enumerable.Range(0, 3).Select(_ =>
        {
            Run("click canvas_menu/opciones/lenguaje/panel_idioma/b_cambiar_idioma");
            return PlayerPrefs.GetString("lang") + " " + Text("idioma/menu_titulo");
        });
        Assert.Equal(new[] { "eu Entrenamendua", "es Entrenamiento", "en Workout" }, cycle);
    }

    [Fact]
    public void AnOwnedPurchaseShowsProAtStartThroughALanguageChange()
    {
        // A product owned before start shows pro, and a language change keeps the PRO label.
        UnityPurchasing.owned.Add("quitarads");
        Start();
        Run("click canvas_menu/opciones/lenguaje/panel_idioma/b_cambiar_idioma");
        Assert.Equal("PRO", Text("canvas_menu/opciones/quitar_ads/opc_quitaranuncios"));
        Assert.True(Get<main_ads>("ads_bravanix").versionPro);
        Assert.False(Active("canvas_menu/opciones/quitar_ads"));
    }
}

public class PurchaserRules : AppTest
{
    [Fact]
    public void RestorePurchasesAnswersByPlatform()
    {
        Start();
        // Android answers not supported, while iPhone runs the restore and reports continuing.
        Assert.Contains("Not supported on this platform", Run("click canvas_menu/opciones/restaurar"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("RestorePurchases continuing: True", Run("click canvas_menu/opciones/restaurar"));
    }
}
