using UnityEngine;

/// <summary>
/// Holds screenshot settings, but Start and Update are empty, so nothing here acts on them.
/// </summary>
public class Screenshot : MonoBehaviour {
	
	string screenshotPath;
	
	public string[] screenshotPaths= new string[] {"C:/MY PROJECT ROOT", "D:/RogueStation"};
	public int sizeMultiplier=4;
	
	int count=0;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
}
