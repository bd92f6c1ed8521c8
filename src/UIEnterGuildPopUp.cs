using UnityEngine;

/// <summary>
/// Popup for a player without a guild (dream team). It shows one page at a time: the initial
/// choice, the search, a guild's details, and the create page. Joining or creating a guild moves
/// on to the guild popup.
/// </summary>
public class UIEnterGuildPopUp : UIPopUp
{
	/// <summary>
	/// The pages, in the order of contents.
	/// </summary>
	public enum ContentName
	{
		Initial,
		JoinSearch,
		JoinDetails,
		CreateEdit
	}

	/// <summary>
	/// One page per ContentName, in its order.
	/// </summary>
	public UIPopUpContent[] contents;

	/// <summary>
	/// Title labels; each page writes its own title.
	/// </summary>
	public UILabel[] titleLabel;

	protected override void Awake()
	{
		foreach (UIPopUpContent content in contents)
			content.popup = this;
		base.Awake();
	}

	/// <summary>
	/// Opens on the initial page.
	/// </summary>
	public override void Open()
	{
		base.Open();
		SetContent(ContentName.Initial);
	}

	/// <summary>
	/// Shows the named page, passing it info (a GuildInfo for JoinDetails), and hides the others.
	/// </summary>
	public void SetContent(ContentName name, params object[] info)
	{
		for (int i = 0; i < contents.Length; i++)
		{
			if (i != (int)name)
				contents[i].Hide();
		}
		contents[(int)name].Show(info);
	}

	/// <summary>
	/// Closes this popup and opens the guild popup.
	/// </summary>
	public void OpenGuildPopup()
	{
		Close();
		UIGuildPopUp2.Instance.Open();
	}

	/// <summary>
	/// Shows the page that creates a guild.
	/// </summary>
	public void OpenCreateEditPopup()
	{
		SetContent(ContentName.CreateEdit);
	}
}
