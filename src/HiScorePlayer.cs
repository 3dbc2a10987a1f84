/*
 * Writes a rank, a name and a score as text into one row's three Text fields, and sets one color
 * on all three.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: rank, name and score.
/// </summary>
public class HiScorePlayer : MonoBehaviour
{
	public Text sttText, nameText, scoreText;

	public void SetColor(Color color)
	{
		this.sttText.color = color;
		this.nameText.color = color;
		this.scoreText.color = color;
	}

	public void setStt(int stt)
	{
		this.sttText.text = stt.ToString();
	}

	public void setPlayer(string name, int score)
	{
		this.nameText.text = name;
		this.scoreText.text = score.ToString();
	}
}
