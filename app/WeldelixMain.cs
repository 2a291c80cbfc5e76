/*
 * Keeps a user profile (name, age, gender, form, level) in PlayerPrefs and sends it to a web
 * sign-in endpoint. Start seeds empty keys on the first run, then shows the start window if a name
 * is saved, or the login window if not. UI events fill the fields through the setters, and
 * saveUserValues writes them locally before starting the upload coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeldelixMain: MonoBehaviour
{

    public Animator ventanaLogin;
    public Animator ventanaInicio;

    string nombreUsuario;
    string edadUsuario;
    string generoUsuario;
    string formaUsuario;
    string nivelUsuario;

    // Start is called before the first frame update
    void Start()
    {
        // Only username is checked; all five keys are created together, so an empty stored name
        // means no profile has been saved yet.
        if (!PlayerPrefs.HasKey("username")) {
            PlayerPrefs.SetString( "username", string.Empty );
            PlayerPrefs.SetString("userage", string.Empty);
            PlayerPrefs.SetString("usergenre", string.Empty);
            PlayerPrefs.SetString("userform", string.Empty);
            PlayerPrefs.SetString("userlevel", string.Empty);
        }

        nombreUsuario = PlayerPrefs.GetString("username");

        // The other fields are loaded only when a name exists; otherwise they stay null until the
        // setters run.
        if (nombreUsuario != string.Empty)
        {


            edadUsuario = PlayerPrefs.GetString("userage");
            generoUsuario = PlayerPrefs.GetString("usergenre");
            formaUsuario = PlayerPrefs.GetString("userform");
            nivelUsuario = PlayerPrefs.GetString("userlevel");

            ventanaInicio.Play("aparecer");

        }
        else {

            ventanaLogin.Play("aparecer");
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }



    public void setName(Text name)
    {
        nombreUsuario = name.text;
    }

    public void setEdad(Text edad)
    {
        edadUsuario = edad.text;
    }

    public void setGenero(string genero)
    {
        generoUsuario = genero;
    }

    public void setForma(string forma)
    {
        formaUsuario = forma;
    }

    public void setNivel(string nivel)
    {
        nivelUsuario = nivel;
    }


    /// <summary>
    /// Saves locally before uploading, so the profile is kept even if the request fails.
    /// </summary>
    public void saveUserValues() {

        PlayerPrefs.SetString("username", nombreUsuario);
        PlayerPrefs.SetString("userage", edadUsuario);
        PlayerPrefs.SetString("usergenre", generoUsuario);
        PlayerPrefs.SetString("userform", formaUsuario);
        PlayerPrefs.SetString("userlevel", nivelUsuario);

        Debug.Log("Saving");

        StartCoroutine(saveUser());
    }

    IEnumerator saveUser() {

        // Each value is escaped and then wrapped in single quotes, which become part of the value;
        // for example, the name "Ana M" is sent as nombre='Ana+M'.
        string url = "https://www.obnetia.com/proyectos/weldelix/signin.php?nombre='"+ escapar(nombreUsuario) +"'&edad='" + escapar(edadUsuario) + "'&genero='" + escapar(generoUsuario) + "'&forma='" + escapar(formaUsuario) + "'&nivel='" + escapar(nivelUsuario) + "'";

        Debug.Log(url);

        WWW w = new WWW(url);

        // Yielding the WWW object suspends the coroutine until the request completes.
        yield return w;

        if (!string.IsNullOrEmpty(w.error)) {
            Debug.LogError("Not saved: " + w.error);
            yield break;
        }

        // Waits one more second after a successful request before logging.
        yield return new WaitForSeconds(1.0f);

        Debug.Log("Saved");

    }

    /// <summary>
    /// Null or empty values become "", so null fields never reach EscapeURL.
    /// </summary>
    static string escapar(string valor)
    {
        return string.IsNullOrEmpty(valor) ? string.Empty : WWW.EscapeURL(valor);
    }


    public void loginFacebook() {

       

    }

}
