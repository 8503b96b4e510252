/*
 * Shows the version on the about screen and sends its buttons back to the main scene or out to
 * external mail and web links.
 */
using UnityEngine;

[System.Serializable]
public class About : MonoBehaviour
{
	public UILabel versionLabel;
	
	public void Start ()
	{
		versionLabel.text = string.Format("v {0}", Constants.VERSION_NUMBER);
	}
	
	public void Update ()
	{
	}
	
	public void BackAction ()
	{
		Application.LoadLevel("Main");
	}
	
	public void MailAction ()
	{
		// EMAIL_URL takes the version as {0}, so each mail link carries the running version.
		var urlString = string.Format(Constants.EMAIL_URL, Constants.VERSION_NUMBER);
		Debug.Log(urlString);
		Application.OpenURL(urlString);
	}
	
	public void WebAction ()
	{
		Application.OpenURL(Constants.WEB_URL);
	}
	
	public void TwitterAction ()
	{
		Application.OpenURL("https://twitter.com/exampledev");
	}
}
