using UnityEngine;

/// <summary>
/// Attached component with empty Start and Update.
/// </summary>
public class main : MonoBehaviour { 
	// Use this for initialization
	void Start () { 
	
	}
	
	// Update is called once per frame
	void Update () { 
		
	} 
} 
