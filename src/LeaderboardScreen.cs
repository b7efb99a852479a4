/*
 * Shows an online leaderboard in pages of 14 rows, taken from two layouts of seven
 * LeaderboardEntry children that Awake gathers in order. Open, NextPage, PrevPage and
 * PushLeftButton all start the GetScores coroutine, which locks the buttons, posts a form and
 * parses the binary reply into the entries. page is zero-based and is shown one higher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardScreen : MonoBehaviour 
{
	const string getScoresURL = "http://leaderboard.example/scores/GetScores.php";
	public Transform[] layouts;
	[HideInInspector] public LeaderboardEntry[] entries = new LeaderboardEntry[14];
	public Text pageText;
	public Button nextButton;
	public Button prevButton;
	public Button findButton;
	public GameObject loadingIcon;
	public Text findButtonText;
	bool meOnPage = false;
	public static bool updateOnOpen = false;
	int page;
	
	public static bool firstOpen = true;
	
	/// <summary>
	/// Fetches only on the first open or after updateOnOpen is set; both flags are static, so every
	/// instance shares them.
	/// </summary>
	public void Open()
	{
		if(updateOnOpen || firstOpen)
		{
			SetLeftButton(false);
			updateOnOpen = false;
			firstOpen = false;
			StartCoroutine(GetScores(0, false));
		}
	}
	
	void SetPage(int p)
	{
		page = p;
		pageText.text = (page + 1).ToString();
	}
	
	public void NextPage()
	{
		SetLeftButton(false);
		SetPage(page + 1);
		StartCoroutine(GetScores(page, false));
	}
	
	public void PrevPage()
	{
		// On page 0 this does nothing, so page never goes negative.
		if(page > 0)
		{
			SetLeftButton(false);
			SetPage(page - 1);
			StartCoroutine(GetScores(page, false));
		}
	}
	
	void SetLeftButton(bool onPage)
	{
		if(onPage == true)
		{
			meOnPage = true;
			findButtonText.text = "Page 1";
		}
		else
		{
			meOnPage = false;
			findButtonText.text = "Find me";
		}
	}
	
	/// <summary>
	/// While meOnPage is set the button reads "Page 1" and goes back to page 0; otherwise it looks
	/// up the page by player name.
	/// </summary>
	public void PushLeftButton()
	{
		if(meOnPage == true)
		{
			SetLeftButton(false);
			StartCoroutine(GetScores(0, false));
		}
		else
		{
			StartCoroutine(GetScores(0, true));
		}
	}
	
	public static bool wwwError(WWW w, int minBytes)
	{
		// GetScores passes 2 as minBytes, the size of its two header chars.
		return !string.IsNullOrEmpty(w.error) || w.bytesDownloaded < minBytes;
	}
	
	public IEnumerator GetScores(int wpage, bool findMe)
	{	
		loadingIcon.SetActive(true);
		pageText.gameObject.SetActive(false);
		nextButton.interactable = false;
		prevButton.interactable = false;
		findButton.interactable = false;
		
		WWWForm form = new WWWForm();
		
		if(findMe == true)
		{
			SetLeftButton(true);
			// aid 2 sends the player name instead of a page, and the page number in a '1' reply
			// then replaces page.
			form.AddField("aid", 2);
			form.AddField("name", GameLogic.i.playerName, System.Text.Encoding.ASCII);
		}
		else
		{
			form.AddField("aid", 1);
			form.AddField("page", wpage);
		}
		
		WWW w = new WWW(getScoresURL, form);
		yield return w;
		
		if(wwwError(w, 2) == true)
		{
			GameLogic.i.OpenError(GameLogic.errorMsgNoConnection);
		}
		else
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(w.bytes));
			
			byte rows = 0;
			try
			{
				// Reply layout: '#', a code char, and for code '1' a UInt32 page, a row-count
				// byte, and for each row a length-prefixed string and two UInt16 values; any other
				// head leaves rows at 0 and shows no message.
				char head = reader.ReadChar();
				char code = reader.ReadChar();
				
				if(head == '#')
				{
					if(code == '1')
					{
						SetPage((int)reader.ReadUInt32());
						
						rows = reader.ReadByte();
						for(int i=0;i<rows;i++)
						{
							string name = reader.ReadString();
							ushort points = reader.ReadUInt16();
							ushort pads = reader.ReadUInt16();
							// The spot number runs across pages: on page 2, row index 0 shows
							// 0+1+2*14 = 29.
							entries[i].Set(i+1+(page*14), name, points, pads);
						}
					}
					else if(code == '2')
					{
						GameLogic.i.OpenError("No score yet.");
					}
				}
			}
			catch(Exception)
			{
				GameLogic.i.OpenError("Data parse error.");
				rows = 0;
			}
			//blank out (unclaimed) entries
			for(int i=rows;i<14;i++)
			{
				// rows is 0 after an error or code '2', so every row is cleared.
				entries[i].Blank();
			}
			
			reader.Close();
		}
		
		loadingIcon.SetActive(false);
		pageText.gameObject.SetActive(true);
		nextButton.interactable = true;
		prevButton.interactable = true;
		findButton.interactable = true;
	}
	
	void Awake()
	{
		int i = 0;
		
		for(int a=0;a<2;a++)
			for(int b=0;b<7;b++)
			{
				entries[i] = layouts[a].GetChild(b).GetComponent<LeaderboardEntry>();
				i++;
			}
	}
}
