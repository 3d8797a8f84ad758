/*
 * Victory screen that shows a yellow star when the player's steps are at or under the target,
 * animates it, and lists the level id and steps. OnNextLevel moves to the next level in the same
 * stage if it is unlocked; otherwise it returns to the stage map, or to the main menu when there
 * is no level. OnShare fills the share labels with a star phrase and a stage number, then calls
 * ShareIntent.
 */
using UnityEngine;

public class VictoryScreen : BaseScreen 
{
	public GameObject YellowStar;
	public GameObject WhiteStar;

	public UILabel Level;
	public UILabel Steps;

	public UILabel ShareStage;
	public UILabel ShareStars;

	public override void Show()
	{
		base.Show();

		bool isStar = Battle.Instance.Player.Step <= Battle.Instance.TargetStep;

		YellowStar.SetActive(isStar);
		WhiteStar.SetActive(!isStar);

		GameObject star = isStar ? YellowStar : WhiteStar;

		TweenScale scale = UITweener.Begin<TweenScale>(star, 0.5f);
		// Sets the star to the tween's start scale at once, before the tween's first update.
		star.transform.localScale = scale.from;
		
		UITweener.Begin<TweenRotation>(star, 0.5f);

		Level.text = Localization.Get("lng_m_level") + " " + Battle.Level.Id;
		Steps.text = Localization.Get("lng_m_steps") + ": " + Battle.Level.Steps;

		ASound.PlayEffect("Win");
	}

	public void OnNextLevel()
	{
		if(Battle.Level == null)
		{
			UI.ShowScreen("MainMenu");
			return;
		}

		GameData.Level nextLevel = Battle.Level.Next;

		if(nextLevel == null)
			UI.ShowScreen("StageScreen");
		else
		{
			// Crossing into another stage always returns to the map; within a stage it uses the
			// same star threshold as StageScreen, StageIndex * UNLOCK_STAGE_STARS.
			if(GameData.Game.Stars < nextLevel.StageIndex * GameData.Game.UNLOCK_STAGE_STARS || nextLevel.StageIndex != Battle.Level.StageIndex)
				UI.ShowScreen("StageScreen");
			else
			{
				// Saved so that the stage map opens on this stage later.
				PlayerPrefs.SetInt("stage_index", nextLevel.StageIndex);
				PlayerPrefs.Save();
				Battle.Level = nextLevel;

				if(LevelData.Selected == null && Battle.Level != null)
				{
					GoogleAnalyticsV4.instance.LogEvent("Level", "Start", "Level " + Battle.Level.GlobalId, 1);
				}

				UI.ShowScreen("GameScreen");
			}
		}
	}

	public void OnShare()
	{
		int starCount = GameData.Game.Stars;
		string stars = string.Empty;

		// 1 star uses the "one" form, 2 to 4 the "two" form, and 5 or more the "more" form; 0
		// leaves the text empty. For example, 3 gives "3 " plus lng_share_star_two.
		if(starCount == 1)
			stars = "1 " + Localization.Get("lng_share_star_one");
		
		if(starCount > 1 && starCount <= 4)
			stars = starCount + " " + Localization.Get("lng_share_star_two");
		
		if(starCount > 4)
			stars = starCount + " " + Localization.Get("lng_share_star_more");

		ShareStars.text = stars;

		// With no level it reports stage 1; otherwise the 0-based StageIndex is shifted to count
		// from 1.
		if(Battle.Level == null)
			ShareStage.text = string.Format(Localization.Get("lng_share_stage"), 1);
		else
			ShareStage.text = string.Format(Localization.Get("lng_share_stage"), Battle.Level.StageIndex + 1);	
		
		if(LevelData.Selected == null && Battle.Level != null)
		{
			GoogleAnalyticsV4.instance.LogEvent("App", "Share", "Level " + Battle.Level.Id, 1);
		}

		ShareIntent.ShareResult(string.Empty);
	}
}
