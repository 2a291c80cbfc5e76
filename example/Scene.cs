// The app's scene, built as Unity would load it: the objects that the scripts look up, each script
// on its object, its public fields set to their objects and each button wired to its handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Each name yields a benchmark panel (p_benchmark followed directly by the name) and a records
    /// row, and the arrays built from this list keep its order.
    /// </summary>
    public static readonly string[] Benchmarks =
    {
        "BARBARA", "CHELSEA", "MARY", "CINDY", "ANNIE", "NICOLE", "ANGIE", "EVA", "HELEN", "KELLY", "KAREN",
        "AMANDA", "JACKIE", "DIANE", "FRAN", "ELIZABETH", "NANCY", "LYNNE", "ISABEL", "LINDA", "GRACE",
    };

    /// <summary>Stands for the button itself among a listener's arguments.</summary>
    static readonly object Self = new object();
    /// <summary>
    /// Every script added through Add, in order: Wire fills the fields of each one and looks here
    /// for script-typed fields.
    /// </summary>
    static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

    public static void Build()
    {
        // Cleared so that a second Build after Player.Reset does not wire, or look up, scripts
        // from the earlier scene.
        scripts.Clear();
        // main_idioma starts first: the other scripts read its obj_lang in their Start.
        var idioma = Add<main_idioma>("idioma");
        Add<main>("main");
        Add<main_ads>("ads_bravanix");
        Btn("ads_bravanix/mostrar_anuncio", Add<ShowAdOnStart>("ads_bravanix"), "mostrar_anuncio");
        Add<UnityAdsButton>("ads_bravanix");

        idioma.canvas_idioma = Go("canvas_idioma");
        idioma.canvas_menu = Go("canvas_menu");
        foreach (var b in new[] { "b_en", "b_es", "b_eu" }) Btn("canvas_idioma/" + b, idioma, b);

        const string menu = "canvas_menu/p_Menu Principal";
        const string timer = "canvas_menu/cronometro/";
        var crono = Add<main_cronometro>("canvas_menu/cronometro");
        Add<Animator>("canvas_menu/cronometro");
        Add<Animator>("canvas_menu/b-atras/grafico");
        crono.ui_b_atras = Add<Animator>("canvas_menu/b-atras").gameObject;
        crono.ui_b_menu = Add<Animator>("canvas_menu/b-menu").gameObject;
        // Self becomes this button itself, so the handler receives the button that was tapped.
        Btn(menu + "/b_crono_libre", crono, "b_crono_libre", Self);
        foreach (var b in new[] { "b_play", "b_reiniciar", "b_audio" }) Btn(timer + b, crono, b);
        Btn(timer + "b_atras", crono, "b_atras", Self);
        // The gear button calls b_config_panel(true), and the panel's guardar button calls the
        // same method with false.
        crono.b_config = Btn(timer + "b_config", crono, "b_config_panel", true);
        const string config = timer + "panel_config/";
        Btn(config + "ui_config_tipo_crono/b_config_tipo", crono, "b_config_tipo", Self);
        foreach (var f in new[] { "tiempo_preparacion", "tiempo_ronda", "num_rondas", "rest_rondas", "num_ciclos", "rest_ciclos" })
            Go(config + "ui_config_" + f);
        Btn(config + "guardar", crono, "b_config_panel", false);
        var record = Go(timer + "panel_record");
        foreach (var f in new[] { "benchmark", "anterior", "nuevo" }) Go(timer + "panel_record/ui_record_" + f);
        // This button runs two listeners in order: first b_guardar_record, then SetActive(false)
        // on the record panel.
        Btn(timer + "panel_record/b_guardar_record", crono, "b_guardar_record").onClick.AddPersistentListener(record, "SetActive", false);
        Btn(timer + "panel_record/no", record, "SetActive", false);
        // The panel is hidden only after its children are made; while it is inactive,
        // GameObject.Find reaches neither it nor them.
        record.SetActive(false);
        // Numeric fields are set here because Wire fills only arrays and UnityEngine.Object
        // fields.
        crono.tiempo_preparacion = 3;
        crono.tiempo_cuanta_atras = 60;
        crono.rondas = crono.ciclos = 1;
        crono.tiempo_descanso_ronda = 10;
        crono.tiempo_descanso_ciclo = 20;

        const string bench = "canvas_menu/benchmarks/p_benchmark";
        // ToArray runs the lambda once per benchmark, in order, so b_comenzar[i] is the Text on
        // the comenzar button of Benchmarks[i].
        idioma.b_comenzar = Benchmarks.Select(n =>
        {
            Add<Animator>(bench + n);
            Btn(bench + n + "/comenzar", crono, "b_benchmark_comenzar", Self);
            return Add<Text>(bench + n + "/comenzar");
        }).ToArray();
        idioma.nota_videos = Benchmarks.Select(n => Add<Text>(bench + n + "/nota_video")).ToArray();

        var records = Add<main_records>("canvas_menu/records");
        records.benchmarks = Benchmarks;
        // Each row's NOMBRE text is filled with the benchmark's name, and the row's own object
        // goes into arr_records.
        records.arr_records = Benchmarks.Select(n =>
        {
            Add<Text>("canvas_menu/records/" + n + "/NOMBRE").text = n;
            Add<Text>("canvas_menu/records/" + n + "/Text");
            Btn("canvas_menu/records/" + n + "/borrar", records, "borrar_record", Self);
            return Go("canvas_menu/records/" + n);
        }).ToArray();

        var menuScript = Add<main_menu>("canvas_menu/menu");
        menuScript.p_menu_principal = Add<Animator>(menu);
        Btn(menu + "/b_acerca_de", menuScript, "b_acerca_de");
        Btn("canvas_menu/menu/p_acerca_de/b_acerca_de_desaparecer", menuScript, "b_acerca_de_desaparecer");

        var perfil = Add<main_perfil>("canvas_menu/perfil");
        Btn("canvas_menu/perfil/b_guardar_perfil", perfil, "b_guardar_perfil");
        Btn("canvas_menu/perfil/b_cargar_perfil", perfil, "b_cargar_perfil");

        var opciones = Add<main_opciones>("canvas_menu/opciones");
        foreach (var (tab, panel) in new[] { ("usuario", "panel_usuario"), ("records_personales", "panel_records_usuario"), ("records_mundiales", "panel_records_mundiales"), ("lenguaje", "panel_idioma") })
        {
            var animator = Add<Animator>("canvas_menu/opciones/" + tab + "/" + panel);
            // A tab's abrir button first calls b_abrir_panel with itself, then plays the aparecer
            // state on that tab's panel Animator.
            Btn("canvas_menu/opciones/" + tab + "/tab/abrir", opciones, "b_abrir_panel", Self).onClick.AddPersistentListener(animator, "Play", "aparecer");
        }
        Btn("canvas_menu/opciones/lenguaje/panel_idioma/b_cambiar_idioma", idioma, "b_cambiar_idioma");
        var purchaser = Add<Purchaser>("canvas_menu/opciones");
        purchaser.adButton = Btn("canvas_menu/opciones/quitar_ads", purchaser, "QuitarAds").gameObject;
        // One Text component is shared: the Purchaser's adText and the language script's
        // opc_quitaranuncios are the same object.
        purchaser.adText = idioma.opc_quitaranuncios = Add<Text>("canvas_menu/opciones/quitar_ads/opc_quitaranuncios");
        Btn("canvas_menu/opciones/restaurar", purchaser, "RestorePurchases");
        var url = Add<AbrirURL>("canvas_menu/opciones");
        Btn("canvas_menu/opciones/compartir", url, "OpenURL", "https://example.org/share");
        Btn("canvas_menu/opciones/valorar", url, "OpenURL", "https://example.org/rate");

        var calendario = Add<main_calendario>("canvas_menu/calendario");
        // Twenty-eight day images, dia0 to dia27, kept in index order.
        calendario.arr_dias = Enumerable.Range(0, 28).Select(i => Add<Image>("canvas_menu/calendario/dia" + i).gameObject).ToArray();
        Btn("canvas_menu/calendario/marcar_hoy", calendario, "marcar_hoy");

        Btn("canvas_menu/wod/b_guardar_wod", Add<main_wod>("canvas_menu/wod"), "b_guardar_wod");
        // The prefab is built as ordinary scene objects first, so Go and Btn can reach it by path;
        // Register then removes it from the roots.
        var workout = Prefab("b-workout", "ejercicio");
        var falsete = Go("b-workout/falsete");
        // The prefab's own button shows falsete, and falsete's button hides it. Instantiate points
        // these listeners at the copy's falsete, so each copy toggles its own.
        Btn("b-workout", falsete, "SetActive", true);
        Btn("b-workout/falsete", falsete, "SetActive", false);
        // Stored inactive, so each copy starts with falsete hidden, because Clone copies
        // activeSelf.
        falsete.SetActive(false);
        Resources.Register("b-workout", workout);
        Add<Button>("wod_guardado/Text");
        Resources.Register("wod_guardado", Prefab("wod_guardado", "FECHA"));

        var video = Add<WeldelixVideo>("canvas_menu/videos/video1");
        video.urlPath = "http://www.obnetia.com/proyectos/weldelix/video1.mp4";
        video.fileName = "video1.mp4";
        Btn("canvas_menu/videos/video1/videoPressed", video, "videoPressed");
        Go("canvas_menu/videos/video1/cargando").SetActive(false);

        var login = Add<WeldelixMain>("canvas_menu/login");
        // The Text itself is the argument, so the handler reads whatever that Text holds at the
        // moment of the tap.
        Btn("canvas_menu/login/setName", login, "setName", Add<Text>("canvas_menu/login/nombre"));
        Btn("canvas_menu/login/setEdad", login, "setEdad", Add<Text>("canvas_menu/login/edad"));
        // Each setter gets one button per value; for example, canvas_menu/login/setGenero/mujer
        // calls setGenero("mujer").
        foreach (var (setter, value) in new[] { ("setGenero", "hombre"), ("setGenero", "mujer"), ("setForma", "normal"), ("setForma", "buena"), ("setNivel", "principiante"), ("setNivel", "avanzado") })
            Btn("canvas_menu/login/" + setter + "/" + value, login, setter, value);
        Btn("canvas_menu/login/saveUserValues", login, "saveUserValues");
        Btn("canvas_menu/login/loginFacebook", login, "loginFacebook");

        Add<clock>("canvas_menu/clock");

        // Runs last, after every script and button exists, so fields point at objects Build
        // already made instead of new placeholders.
        foreach (var script in scripts) Wire(script);
    }

    /// <summary>The object at that path from a root, inactive ones included; made when missing.</summary>
    public static GameObject Go(string path) => Find(path, true);

    /// <summary>
    /// Walks the path one name at a time: the first name is looked up among the root objects, and
    /// each later name among the current object's direct children. With make false, any missing
    /// name gives null. With make true, the missing object is created under the current one, so
    /// Find("a/b", true) with only a existing adds b under a.
    /// </summary>
    public static GameObject Find(string path, bool make = false)
    {
        Transform t = null;
        foreach (var part in path.Split('/'))
        {
            var next = t == null ? Player.roots.FirstOrDefault(r => r.name == part)?.transform : t.FindChild(part);
            if (next == null && !make) return null;
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(t);
            }
            t = next;
        }
        return t.gameObject;
    }

    static T Add<T>(string path) where T : Component
    {
        var go = Go(path);
        // Non-script components are reused when the object already has one, so Add<Text> twice on
        // one path gives one Text, and Btn can follow an Add<Button>. Scripts are always added
        // anew, so one object can carry several, as ads_bravanix does.
        var c = typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) ? null : go.GetComponent<T>();
        c ??= go.AddComponent<T>();
        if (c is MonoBehaviour m) scripts.Add(m);
        return c;
    }

    static Button Btn(string path, UnityEngine.Object target, string method, params object[] args)
    {
        var button = Add<Button>(path);
        // Self in args is swapped for this button; when the event is invoked, the argument values'
        // own types pick the method overload.
        button.onClick.AddPersistentListener(target, method, args.Select(a => a == Self ? button : a).ToArray());
        return button;
    }

    /// <summary>
    /// Creates the named object with a Text child (for example b-workout/ejercicio) and returns the
    /// parent.
    /// </summary>
    static GameObject Prefab(string name, string text)
    {
        Add<Text>(name + "/" + text);
        return Go(name);
    }

    /// <summary>Sets each public field still empty to the object of that name under the script's
    /// object (made when missing), to the script of that type, or to a blank placeholder.</summary>
    static void Wire(MonoBehaviour script)
    {
        foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = f.FieldType;
            // Fields that are already set, such as those Build assigned, and fields that are
            // neither arrays nor UnityEngine.Object types, are left alone.
            if (f.GetValue(script) != null || !(type.IsArray || typeof(UnityEngine.Object).IsAssignableFrom(type))) continue;
            object value;
            if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
            else if (typeof(MonoBehaviour).IsAssignableFrom(type)) value = scripts.First(type.IsInstanceOfType);
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // Prefers a descendant of the script's object with the field's name, found depth
                // first; otherwise a child with that name is created under the script's object.
                var go = Search(script.transform, f.Name) ?? Go(Path(script.transform) + "/" + f.Name);
                // A GameObject field still needs a component type to look for, and Animator is
                // used, so such objects end up with an Animator.
                var c = type == typeof(GameObject) ? typeof(Animator) : type;
                var component = go.GetComponents<Component>().FirstOrDefault(c.IsInstanceOfType) ?? go.AddComponent(c);
                value = type == typeof(GameObject) ? go : component;
            }
            else value = Activator.CreateInstance(type);
            // Naming the asset after its field makes show print that field's name after sprite or
            // audio.
            if (value is Sprite || value is AudioClip) ((UnityEngine.Object)value).name = f.Name;
            f.SetValue(script, value);
        }
    }

    /// <summary>
    /// Searches depth first over descendants only (not t itself) and returns the first match;
    /// inactive objects are searched too, unlike GameObject.Find.
    /// </summary>
    static GameObject Search(Transform t, string name)
    {
        foreach (Transform c in t)
        {
            if (c.name == name) return c.gameObject;
            var found = Search(c, name);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>
    /// Joins names from the root down, so cronometro under canvas_menu gives
    /// canvas_menu/cronometro.
    /// </summary>
    public static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
