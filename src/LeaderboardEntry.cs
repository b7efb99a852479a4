/*
 * One row of the leaderboard: Set fills its four labels and Blank clears them.
 */
using UnityEngine;
using UnityEngine.UI;
		
public class LeaderboardEntry : MonoBehaviour 
{
	public Text spotText;
	public Text nameText;
	public Text pointsText;
	public Text padsText;
	public Image bg;
	
	public void Set(int spot, string name, int points, int pads)
	{
		// Spots 1 to 3 keep white text and every later spot is grey.
		if(spot > 3)
			spotText.color = new Color(0.7f,0.7f,0.7f);
		else
			spotText.color = Color.white;
		
		spotText.text = spot+".";
		nameText.text = name;
		pointsText.text = points.ToString();
		padsText.text = pads.ToString();
		
		// A row whose name matches the local player's name gets a translucent green background.
		if(name == GameLogic.i.playerName)
			bg.color = new Color(0,1,0,0.3f);
		else
			bg.color = Color.clear;
	}
	
	public void Blank()
	{
		spotText.text = null;
		nameText.text = null;
		pointsText.text = null;
		padsText.text = null;
		bg.color = Color.clear;
	}
}
