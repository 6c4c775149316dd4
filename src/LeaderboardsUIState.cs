/*
 * Leaderboard screen that loads one page of scores through SocialManager and fills an NGUI grid
 * with pooled rows plus prev/next buttons. Refresh shows the loading object and clears the grid.
 * If signed in, it requests scores for the current range, user scope and time scope; otherwise it
 * starts Google Play sign-in, and the authentication event calls Refresh again. OnScoreLoaded
 * stores the results and RefreshScore rebuilds the rows. Scope toggles go through IfUnlocked,
 * which swallows the first five toggle callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class LeaderboardsUIState : UIState
{
	private UserScope _userScope;
	private TimeScope _timeScope;
	private Range _range;

	public UIScrollView	panel;
	public UIGrid		grid; 
	public GameObject	loadingObject;

	public GameObject uiLeaderboardItemPrefab;
	public GameObject uiLeaderboardNextItemPrefab;
	public GameObject uiLeaderboardPrevItemPrefab;

	public int rowsPerPage = 25;
	public int rowsVisiblePerPage = 14;
	
	/// <summary>
	/// Number of toggle callbacks still to ignore before the scope buttons take effect. Awake sets
	/// it to 5.
	/// </summary>
	private int _unlockWhenZero;
	private IScore _myScore;
	private LocalScore[] _scores;

	private void Awake()
	{
		_unlockWhenZero = 5;
		// The page starts at rank 1 and covers rowsPerPage rows. Next and Prev only move from.
		_range.count = rowsPerPage;
		_range.from = 1;
		
		// Refresh's string parameter lets it serve directly as the authentication-succeeded
		// handler.
		GPGManager.authenticationSucceededEvent += Refresh;
	}
	
	private void	OnEnable()
	{
		Refresh(string.Empty);
	}
	private void	OnDisable()
	{
		Clear();
	}
	
	private void	Clear()
	{
		if (grid != null)
		{
			Transform child;
			
			// The child count is read once and the first child is removed each pass, because
			// unparenting shifts the remaining indices down.
			int childCount = grid.transform.GetChildCount();
			while (childCount > 0)
			{
				child = grid.transform.GetChild(0);
				child.parent = null;
				// Pooled score rows are renamed from their rank name back to the prefab name
				// before returning to the pool. The scroll buttons were made with Instantiate, so
				// they are destroyed instead.
				if (child.GetComponent<UILeaderboardItem>() != null)
				{
					child.gameObject.name = uiLeaderboardItemPrefab.name;
					GameObjectPool.DeSpawnObject(child.gameObject);
				}
				else
				{
					Destroy(child.gameObject);
				}

				--childCount;
			}
		}
	}
	
	
	
	private void Refresh(string auth = "")
	{
		loadingObject.SetActive(true);	
		Clear();	
		
		// Scores arrive asynchronously through OnScoreLoaded. When not signed in, the loading
		// object stays up until a later Refresh.
		if (SocialManager.instance.IsSignedIn())
		{
			string leaderboardID = string.Empty;

			leaderboardID = PluginsIDManager.instance.googlePlayLeaderboardID;
			SocialManager.instance.LoadScoresWithinRanges(
				leaderboardID, 
				_range, 
				_userScope, 
				_timeScope,
				OnScoreLoaded);
				
		}
		else
		{
			SocialManager.instance.SetGooglePlaySocial();

			// Not sign in, lets try to login
			SocialManager.AuthenticateGooglePlay();
		}
	}
	
	private void OnScoreLoaded(LocalScore[] scores, LocalScore myscore)
	{
		_scores = scores;
		_myScore = myscore;
		
		RefreshScore();
	}
	
	private void	RefreshScore()
	{
		Clear();
		loadingObject.SetActive(false);
		
		UILeaderboardItem scoreItem = null;
		for (int i=0; i < _scores.Length; ++i)
		{
			scoreItem = GameObjectPool.SpawnObject(uiLeaderboardItemPrefab).GetComponent<UILeaderboardItem>();
			scoreItem.transform.parent = grid.transform;
			scoreItem.transform.localScale = uiLeaderboardItemPrefab.transform.localScale;
			
			// The last argument flags the player's own row, matched by userID. With no player
			// score, no row is flagged.
			scoreItem.FillInfo(_scores[i].nameToShow, _scores[i], _myScore != null && _myScore.userID == _scores[i].userID);
			
			// Five-digit rank names such as 00042 make the grid's name sort match rank order. The
			// scroll buttons reuse the same scheme.
			scoreItem.gameObject.name = _scores[i].rank.ToString("D5");
			scoreItem.transform.localPosition = new Vector3(0, 0, -1f);
		}

		// add next button
		if (this._range.from + this._range.count < _scores.Length)
		{
			// Example: from 1 and count 25 name the next button 00027, so it sorts after this
			// page's rows.
			AddScrollButton(uiLeaderboardNextItemPrefab, this._range.from + this._range.count + 1);
		}
		
		// add prev button
		if (this._range.from > 1)
		{
			// Named 00001 so it sorts ahead of the page's rows.
			AddScrollButton(uiLeaderboardPrevItemPrefab, 1);
		}
		
		panel.ResetPosition();
		grid.Reposition();
	}
	
	private void AddScrollButton(GameObject prefab, int position)
	{
		GameObject nextButton = GameObject.Instantiate(prefab) as GameObject;
		nextButton.transform.parent = grid.transform;
		// Buttons take the row prefab's scale so they match the score rows.
		nextButton.transform.localScale = uiLeaderboardItemPrefab.transform.localScale;

		// we need that to make the grid sort those buttons ok
		nextButton.gameObject.name = position.ToString("D5");
		
		// inject dependency
		nextButton.GetComponent<UIButtonMessage>().target = this.gameObject;
		nextButton.transform.localPosition = new Vector3(0, 0, -1); // need this because NGUI needs BIG Z values to work
	}

	private void NextButtonPressed()
	{
		// Pages overlap by five rows: from 1 with rowsPerPage 25 moves to 21. The clamp keeps from
		// at 1 or more.
		_range.from = Mathf.Clamp(this._range.from + rowsPerPage - 5, 1, int.MaxValue);
		Refresh(string.Empty);
	}
	
	private void PrevButtonPressed()
	{
		// Steps back by the same amount: from 21 goes to 1, and from 10 clamps to 1.
		this._range.from = Mathf.Clamp(this._range.from - rowsPerPage + 5, 1, int.MaxValue);
		Refresh(string.Empty);
	}
	
	private void BackButtonPressed()
	{
		UIManager.instance.currentState = UIManager.instance.optionsUIState;
	}

	private void GooglePlayButtonPressed()
	{
		if (SocialManager.instance.IsSignedIn())
		{
			// lets go straight to leaderboard
			PlayGameServices.showLeaderboard(
				PluginsIDManager.instance.googlePlayLeaderboardID, 
				GPGLeaderboardTimeScope.AllTime
				);			
		}
		else
		{
			SocialManager.instance.SetGooglePlaySocial();
			
			// Not sign in, lets try to login
			SocialManager.AuthenticateGooglePlay();
		}
	}

	/// <summary>
	/// Maps the three Unity SocialPlatforms time scopes to the plugin's enum. Any other value
	/// throws ArgumentException.
	/// </summary>
	public static GPGLeaderboardTimeScope TimeScopeToGoogle(TimeScope ts)
	{
		switch (ts)
		{
			case (TimeScope.AllTime):
				return GPGLeaderboardTimeScope.AllTime;
				
			case (TimeScope.Week):
				return GPGLeaderboardTimeScope.Week;
			
			case (TimeScope.Today):
				return GPGLeaderboardTimeScope.Today;
				
			default:
				throw new ArgumentException(string.Format("Unsupported timescope <{0}>", ts));
		}
	}


	/// <summary>
	/// Toggle groups fire for both the newly checked and the unchecked toggle. Only the checked
	/// call changes scope and refreshes.
	/// </summary>
	private void OnDailyButtonPressed(bool isChecked)
	{
		IfUnlocked(()=> {
			_timeScope = TimeScope.Today;
			Refresh();
		}, isChecked);
	}
	
	private void OnWeeklyButtonPressed(bool isChecked)
	{
		IfUnlocked(()=> {
			_timeScope = TimeScope.Week;
			Refresh();
		}, isChecked);
	}
	
	private void OnOverallButtonPressed(bool isChecked)
	{
		IfUnlocked(()=> {
			_timeScope = TimeScope.AllTime; Refresh();
		}, isChecked);
	}
	
	private void OnGlobalButtonPressed(bool isChecked)
	{
		IfUnlocked(()=> {
			_userScope = UserScope.Global;
			Refresh();
		}, isChecked);
	}
	
	private void OnFriendsButtonPressed(bool isChecked)
	{
		IfUnlocked(()=> {
			_userScope = UserScope.FriendsOnly;
			Refresh();
		}, isChecked);
	}


	/// <summary>
	/// Example: the first five calls across all scope toggles only count _unlockWhenZero down from
	/// 5 to 0, whatever isChecked is. From the sixth call on, checked calls run the callback.
	/// </summary>
	private void IfUnlocked(System.Action callback, bool isChecked)
	{
		if (_unlockWhenZero > 0)
		{
			--_unlockWhenZero;
			return;
		}
		
		if (isChecked)
		{
			callback();
		}
	}
}
