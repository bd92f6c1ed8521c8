/*
 * Fills one cup bracket slot with two guild shields and either a score for a played match or a
 * highlighted background for an upcoming one. Each of the four public setters recolours the
 * background, sets both shields and handles the optional loser marker. Only the two final variants
 * write the team name labels, so in other slots those labels keep whatever text they already held.
 * Past setters write the score as "left - right"; future setters leave the info label untouched.
 */
using UnityEngine;
using System;

public class UICupMatch : MonoBehaviour
{
    [Serializable]
    public class Team
    {
        public ShieldBuilder shield;
        public UILabel name;
    }

    public Team leftTeam;
    public Team rightTeam;

    public UISprite backgroundSprite;
    public UILabel infoLabel;
    public UISprite loserSprite;
    /// <summary>
    /// Background tints for played matches, upcoming matches, and upcoming matches the player's
    /// guild takes part in.
    /// </summary>
    public Color pastColor = Color.white;
    public Color futureColor = Color.white;
    public Color playerFutureColor = Color.white;

    # region Setters

    public void SetPastMatch(GameData.GuildInfo guildA, GameData.GuildInfo guildB, int leftTeamGoals, int rightTeamGoals)
    {
        backgroundSprite.color = pastColor;
        
        leftTeam.shield.SetWithGuildInfo(guildA);
        rightTeam.shield.SetWithGuildInfo(guildB);

        // Plain string concatenation, so 3 and 1 goals show as "3 - 1".
        infoLabel.text = leftTeamGoals + " - " + rightTeamGoals;

        // The marker goes to the side with fewer goals, so on a tie (2 - 2) it lands on the right
        // shield.
        if (loserSprite)
            SetLoserSpritePosition(leftTeamGoals < rightTeamGoals ? leftTeam.shield.transform.position : rightTeam.shield.transform.position);
    }
    
    public void SetFutureMatch(GameData.GuildInfo guildA, GameData.GuildInfo guildB, bool isPlayerMatch)
    {
        backgroundSprite.color = isPlayerMatch ? playerFutureColor : futureColor;
        
        leftTeam.shield.SetWithGuildInfo(guildA);
        rightTeam.shield.SetWithGuildInfo(guildB);
        
        // An upcoming match has no loser yet, so the marker is hidden.
        if (loserSprite)
            loserSprite.gameObject.SetActive(false);
    }

    public void SetPastFinalMatch(GameData.GuildInfo guildA, GameData.GuildInfo guildB, string leftTeamName, string rightTeamName, int leftTeamGoals, int rightTeamGoals)
    {
        backgroundSprite.color = pastColor;

        leftTeam.shield.SetWithGuildInfo(guildA);
        rightTeam.shield.SetWithGuildInfo(guildB);

        leftTeam.name.text = leftTeamName;
        rightTeam.name.text = rightTeamName;

        infoLabel.text = leftTeamGoals + " - " + rightTeamGoals;

        // Finals hide the marker instead of moving it onto a shield.
        if (loserSprite)
            loserSprite.gameObject.SetActive(false);
    }
    
    public void SetFutureFinalMatch(GameData.GuildInfo guildA, GameData.GuildInfo guildB, string leftTeamName, string rightTeamName, bool isPlayerMatch)
    {
        backgroundSprite.color = isPlayerMatch ? playerFutureColor : futureColor;
        
        leftTeam.shield.SetWithGuildInfo(guildA);
        rightTeam.shield.SetWithGuildInfo(guildB);

        leftTeam.name.text = leftTeamName;
        rightTeam.name.text = rightTeamName;

        if (loserSprite)
            loserSprite.gameObject.SetActive(false);
    }

    void SetLoserSpritePosition(Vector3 toPosition)
    {
        // Takes x and y from the shield's world position but keeps the marker's own z, so its
        // depth against other widgets does not change.
        Vector3 pos = toPosition;
        pos.z = loserSprite.transform.position.z;
        loserSprite.transform.position = pos;
    }

    # endregion
}
