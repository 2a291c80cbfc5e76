using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using CompleteProject;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the app as the example starts it, in a new folder, with typed commands.</summary>
public abstract class AppTest : IDisposable
{
    protected const string Crono = "canvas_menu/cronometro/";
    protected readonly string dir = Directory.CreateTempSubdirectory("app").FullName;
    readonly StringWriter output = new StringWriter();
    TcpListener server;

    protected AppTest()
    {
        Console.SetOut(output);
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        Application.platform = RuntimePlatform.Android;
        UnityPurchasing.owned.Clear();
    }

    public void Dispose()
    {
        server?.Stop();
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", null);
        Directory.Delete(dir, true);
    }

    /// <summary>A new start of the app; a first start picks English.</summary>
    protected void Start(bool pickLanguage = true)
    {
        // A new process starts with the purchaser's statics empty.
        foreach (var f in typeof(Purchaser).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (f.FieldType.IsInterface) f.SetValue(null, null);
        Program.Start(dir);
        if (pickLanguage && Scene.Find("canvas_idioma").activeSelf) Run("click canvas_idioma/b_en", "wait 1.1");
    }

    /// <summary>Runs the commands and returns what the app printed meanwhile.</summary>
    protected string Run(params string[] commands)
    {
        var mark = output.GetStringBuilder().Length;
        foreach (var c in commands) Program.Execute(c);
        return output.ToString().Substring(mark);
    }

    /// <summary>Starts the sign-in and download stand-in on a free loopback port, as the proxy whose root the device trusts.</summary>
    protected string StartServer()
    {
        var folder = Directory.CreateDirectory(Path.Combine(dir, "server")).FullName;
        server = SigninServer.Start(0, folder);
        HttpClient.DefaultProxy = new WebProxy("http://" + server.LocalEndpoint);
        Environment.SetEnvironmentVariable("SSL_CERT_FILE", Path.Combine(folder, "ca.pem"));
        return folder;
    }

    /// <summary>Sets a countdown in the config panel and saves it.</summary>
    protected string ConfigureCountdown(params string[] values)
    {
        var fields = new[] { "tiempo_preparacion", "tiempo_ronda", "num_rondas", "rest_rondas", "num_ciclos", "rest_ciclos" };
        return Run(new[] { "click " + Crono + "b_config", "click " + Crono + "panel_config/ui_config_tipo_crono/b_config_tipo" }
            .Concat(fields.Select((f, i) => "type " + Crono + "panel_config/ui_config_" + f + " " + values[i]))
            .Append("click " + Crono + "panel_config/guardar").ToArray());
    }

    protected static T Get<T>(string path) => Scene.Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path)?.text ?? Get<InputField>(path).text;
    protected static bool Active(string path) => Scene.Find(path).activeInHierarchy;
    protected static main_cronometro Timer => Get<main_cronometro>("canvas_menu/cronometro");
}
