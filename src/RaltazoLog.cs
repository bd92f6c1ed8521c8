/*
 * Gathers categorised entries as HTML paragraphs in a static buffer seeded with the baseHtml
 * template, then writes it to an .html file named from the current time and opens it.
 */
using UnityEngine;
using System.Text;

public class RaltazoLog : MonoBehaviour
{
	public enum Category
	{
		Mark,
		MatchInfo,
		Match3D,
	}
	
	private static RaltazoLog instance;
	
	public TextAsset baseHtml;
	private static StringBuilder log;
	
	private static RaltazoLog Instance
	{
		get
		{
			return null;
		}
	}
	
	private void Awake()
	{
		instance = this;
	}
	
	private void OnDestroy()
	{
		instance = null;
	}
	
	public static void Log(Category category, string newLog)
	{
		if (Instance == null) return;
		
		// The buffer starts with the template text the first time either method runs.
		if (log == null)
		{
			log = new StringBuilder();
			log.Append(Instance.baseHtml.text);
		}
		
		// Each entry becomes a paragraph whose CSS class is the category name, with a game-date
		// span before the text.
		log.Append("\n<p class=\"");
		log.Append(category.ToString());
		log.Append("\"><span class=\"EventTime\">");
		log.Append(GameTime.Date.ToString());
		log.Append("</span>");
		log.Append(newLog);
		log.Append("</p>");
	}
	
	public static void SendLog()
	{
		if (Instance == null) return;
		
		if (log == null)
		{
			log = new StringBuilder();
			log.Append(Instance.baseHtml.text);
		}
		
		// Fills the template's ChangeToLogDate placeholder with the game date.
		log = log.Replace("ChangeToLogDate", GameTime.Date.ToString());
		
		System.DateTime date = System.DateTime.Now;
		string fileName = "C:\\SocceR10_Logs\\" + date.Year + "-" + date.Month + "-" + date.Day + "-" + date.Minute + "-" + date.Second + ".html";
		// Creates any missing folders on the path; an existing folder causes no error.
		System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
		System.IO.File.WriteAllText(fileName, log.ToString());
		Application.OpenURL(fileName);
	}
}
