/*
 * Talent tab where the player spreads unspent talent points over attack, defense, technique and
 * speed. Open snapshots the player's available count and talent values twice: currTalentPoints is
 * the copy being edited, and initialTalentPoints stays fixed as the floor for Subtract. Add and
 * Subtract each move one point between the pool and a talent, then refresh the add buttons, the
 * available-points labels and the talentPoints display. The public Current properties expose the
 * pending edits. Picking a signature move button fills a hint panel with that move's icon, text
 * and the field zones where it triggers.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITalentsTab : UITab 
{
	public UITalentPoints talentPoints;
	public UILabel[] availablePoints;

    public UIButton attackAddButton;
    public UIButton defenseAddButton;
    public UIButton speedAddButton;
    public UIButton tehcniqueAddButton;

    public UIButton attackSubtractButton;
    public UIButton defenseSubtractButton;
    public UIButton speedSubtractButton;
    public UIButton tehcniqueSubtractButton;

    public GameObject characterBuilderObject;
    public GameObject staticHintObject;
    public GameObject descriptionHintObject;

    public UISprite sigIcon;
    public UILabel sigName;
    public UILabel sigDescription;
    public Color fieldA;
    public Color fieldB;
    public Color activeColorA;
    public Color activeColorB;
    public UISprite sigPlayerGoalArea;
    public UISprite sigPlayerMidArea;
    public UISprite sigNeutralArea;
    public UISprite sigRivalMidArea;
    public UISprite sigRivalGoalArea;

    /// <summary>
    /// available is the pool when the tab opened; currAvailable is what remains after this
    /// session's edits.
    /// </summary>
    private int available;
	private int currAvailable;

    public int CurrentAvailableTalentPoints { get { return currAvailable; } }

    private GameData.TalentPoints initialTalentPoints;
    private GameData.TalentPoints currTalentPoints;

    public GameData.TalentPoints CurrentTalentPoints { get { return currTalentPoints; } }

    public override void Open()
	{
        // The character preview is hidden while this tab is open, and Close shows it again.
        characterBuilderObject.SetActive(false);

		available = PlayerData.TalentPointsAvailable;
        currAvailable = available;
        // Two separate instances, so increasing or decreasing the edited copy never moves the
        // Subtract floor. Argument order is attack, defense, technique, speed.
        currTalentPoints = new GameData.TalentPoints(PlayerData.PlayerTalentPoints.Attack, PlayerData.PlayerTalentPoints.Defense, PlayerData.PlayerTalentPoints.Technique, PlayerData.PlayerTalentPoints.Speed);
        initialTalentPoints = new GameData.TalentPoints(PlayerData.PlayerTalentPoints.Attack, PlayerData.PlayerTalentPoints.Defense, PlayerData.PlayerTalentPoints.Technique, PlayerData.PlayerTalentPoints.Speed);

        talentPoints.TalentPoints = currTalentPoints;

        foreach (UILabel label in availablePoints)
		{
			label.text = currAvailable.ToString();
		}

        // A player with zero fame and exactly 8 points gets one point in each talent
        // automatically, leaving 4. Subtract may take these back only where a talent ends above
        // both 1 and its opening value.
        if (PlayerData.Fame == 0 && available == 8)
        {
            this.AddAttack();
            this.AddDefense();
            this.AddTechnique();
            this.AddSpeed();
        }

		// SetButtons runs after base.Open so the add buttons are correct even when no automatic
		// points were added.
		base.Open();

        SetButtons();
	}

    public override void Close()
    {
        characterBuilderObject.SetActive(true);

        base.Close();
    }

    /// <summary>
    /// AddAttack and AddDefense route through AddPower and AddEndurance, which map to the Attack
    /// and Defense talents.
    /// </summary>
    private void AddAttack()
	{
        AddPower();
	}

	private void AddDefense()
    {
        AddEndurance();
	}

    private void AddPower()
    {
        Add(Talent.Attack);
    }

    private void AddEndurance()
    {
        Add(Talent.Defense);
    }

	private void AddTechnique()
	{
        Add(Talent.Technique);
	}

	private void AddSpeed()
	{
        Add(Talent.Speed);
	}

	private void SubtAttack()
	{
        Subtract(Talent.Attack);
	}

	private void SubtDefense()
	{
        Subtract(Talent.Defense);
	}

	private void SubtTechnique()
	{
        Subtract(Talent.Technique);
	}

	private void SubtSpeed()
	{
        Subtract(Talent.Speed);
	}

    /// <summary>
    /// Add checks only the pool; the per-talent maximum is applied through SetButtons, which
    /// disables the add button at the cap.
    /// </summary>
    private void Add(Talent talent)
    {
        // With an empty pool, the call does nothing and no labels change.
        if (currAvailable <= 0)
        {
            return;
        }

        currAvailable -= 1;
        currTalentPoints.Increase(talent);

        SetButtons();

        foreach (UILabel label in availablePoints)
        {
            label.text = currAvailable.ToString();
        }

        // Reassigning the same object hands the edited values to the display so it can redraw.
        talentPoints.TalentPoints = currTalentPoints;
    }

    private void Subtract(Talent talent)
    {
        // A point can be taken back only while some of this session's points are spent. A talent
        // can never drop below 1 or below its value when the tab opened. For example, with
        // available 5 and currAvailable 5, nothing can be subtracted.
        if (currAvailable >= available || currTalentPoints.Points(talent) <= Mathf.Max(1, initialTalentPoints.Points(talent)))
        {
            return;
        }

        currAvailable += 1;
        currTalentPoints.Decrease(talent);

        SetButtons();

        foreach (UILabel label in availablePoints)
        {
            label.text = currAvailable.ToString();
        }

        talentPoints.TalentPoints = currTalentPoints;
    }

    /// <summary>
    /// Only the four add buttons are toggled here. Example: with currAvailable 0, all four are
    /// disabled; with points left, only a talent at MaxTalentPoints is disabled.
    /// </summary>
    private void SetButtons()
    {
        attackAddButton.isEnabled = currAvailable > 0 && currTalentPoints.Attack < GameData.TalentPoints.MaxTalentPoints;
        defenseAddButton.isEnabled = currAvailable > 0 && currTalentPoints.Defense < GameData.TalentPoints.MaxTalentPoints;
        speedAddButton.isEnabled = currAvailable > 0 && currTalentPoints.Speed < GameData.TalentPoints.MaxTalentPoints;
        tehcniqueAddButton.isEnabled = currAvailable > 0 && currTalentPoints.Technique < GameData.TalentPoints.MaxTalentPoints;
    }

    /// <summary>
    /// Button callback that looks up the move by the button's talent and 1-based identifier. A
    /// button without an identifier component, or an identifier beyond the list, leaves the hint
    /// panel unchanged.
    /// </summary>
    private void SelectSignatureMove(GameObject button)
    {
        UISignatureMoveIdentifier sigIdentifier = button.GetComponent<UISignatureMoveIdentifier>();

        if (sigIdentifier != null)
        {
            GameData.SignatureMove sigMove = null;

            List<GameData.SignatureMove> sigList = talentPoints.GetSignatureMovesOfType(sigIdentifier.talent);
            // identifier is 1-based, so identifier 3 needs at least three moves of that talent.
            if (sigIdentifier.identifier - 1 < sigList.Count)
            {
                // The list is sorted in place before indexing, so the identifier refers to the
                // move's position in sorted order.
                talentPoints.SortSignatureMovesInList(ref sigList);
                sigMove = sigList[sigIdentifier.identifier - 1];
            }

            if (sigMove != null)
            {
                if (staticHintObject != null)
                {
                    staticHintObject.SetActive(false);
                }
                
                if (descriptionHintObject != null)
                {
                    descriptionHintObject.SetActive(true);
                }

                // The icon is the talent's unlocked sprite name followed by the identifier; for
                // example, identifier 2 appends "2".
                sigIcon.spriteName = talentPoints.GetUnlockedSpriteName(sigMove.Talent) + sigIdentifier.identifier.ToString();
                sigName.text = Localization.Localize(sigMove.Name);

                // The description's "#dynamicColor" placeholder is filled with the label's current
                // color in hex, and "#value" with the move's TalentPoints.
                string fill = SolriMex.ToHex(sigDescription.color);
                string description = Localization.Localize(sigMove.Description);
                description = description.Replace("#value", sigMove.TalentPoints.ToString());
                description = description.Replace("#dynamicColor", fill);
                sigDescription.text = description;

                // The five field zones alternate between palettes A and B. A zone where the move
                // triggers takes the active color of its own palette; the others keep the plain
                // field color.
                sigPlayerGoalArea.color = sigMove.TriggerOnPlayerGoalArea ? activeColorA : fieldA;
                sigPlayerMidArea.color = sigMove.TriggerOnPlayerMidArea ? activeColorB : fieldB;
                sigNeutralArea.color = sigMove.TriggerOnNeutralArea ? activeColorA : fieldA;
                sigRivalMidArea.color = sigMove.TriggerOnRivalMidArea ? activeColorB : fieldB;
                sigRivalGoalArea.color = sigMove.TriggerOnRivalGoalArea ? activeColorA : fieldA;
            }
        }
    }
}
