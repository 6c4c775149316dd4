/*
 * Fills one leaderboard row from plain strings or from a Social API IScore, tinting all three
 * labels with playerColor for the player's own row.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UILeaderboardItem : MonoBehaviour {
	public UILabel positionLabel;
	
	public UILabel nicknameLabel;
	
	public UILabel scoreLabel;
	
	private Color _startingColor;
	
	public Color playerColor = Color.green;
	
	void Awake() {
		// The position label's colour is kept as the default, so a row that earlier showed the
		// player can be set back.
		_startingColor = positionLabel.color;
	}
	
	public void FillInfo(string position, string nickname, string score) {
		positionLabel.text = position;
		nicknameLabel.text = nickname;
		scoreLabel.text = score;
	}

	public void FillInfo(string username, IScore iscore, bool isPlayer) {
		positionLabel.text = iscore.rank.ToString();
		nicknameLabel.text = username;
		scoreLabel.text = iscore.formattedValue;
		if(isPlayer) {
			positionLabel.color = playerColor;
			nicknameLabel.color = playerColor;
			scoreLabel.color = playerColor;
		}
		else {
			positionLabel.color = _startingColor;
			nicknameLabel.color = _startingColor;
			scoreLabel.color = _startingColor;
		}
	}
	
}
