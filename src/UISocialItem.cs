/*
 * Populates one row of a social list in one of five layouts: game friend, Facebook friend,
 * friendship request, guild invitation or search result. The caller picks a fill method, which
 * records the layout in myItemType, turns on that layout's GameObject and labels, turns off the
 * others along with the action buttons, and copies IDs, fame and text from the data it is given.
 * The button handlers pass this item to the owning UISocialPopUp, which carries out the action.
 * Clicking a friend row toggles its call-match, guild-invite and delete buttons after calling the
 * pop-up's HideAllSpecialButtons, and hideFriendSpecialButtons hides those buttons again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script allows to fill the items in the social list.
/// </summary>
public class UISocialItem : MonoBehaviour
{
    /// <summary>
    /// Layout chosen by the last fill call. OnClickItem and hideFriendSpecialButtons act on the
    /// special buttons only for gameFriend and fbFriend.
    /// </summary>
    enum itemType
    {
        gameFriend,
        fbFriend,
        guildRequest,
        friendRequest,
        searchResult
    }

    public SocialData.SearchInfo searchInfo;
    public DataManager.FriendRequest friendRequest;

    public UILabel nameLabel;
    public UILabel fameLabel;
    public UILabel winsLabel;
    public UILabel messageLabel;

    public UITexture fbPhoto;
    public UISprite photoSprite;

    public UIButtonMessage deleteBtn;
    public UIButtonMessage rejectFriendBtn;
    public UIButtonMessage rejectGuildBtn;
    public UIButtonMessage acceptFriendBtn;
    public UIButtonMessage acceptGuildBtn;
    public UIButtonMessage addBtn;

    public UIButtonMessage callMatchBtn;
    public UIButtonMessage guildInviteBtn;
    public UIButtonMessage itemBtn;
    
    public GameObject guildShield;
    public GameObject itemGameFriend;
    public GameObject itemFacebookFriend;
    public GameObject itemGuildInvitation;
    public GameObject itemFriendshipInvitation;
    public GameObject itemSearchResult;

    public UISocialPopUp socialPopUp;

    /// <summary>
    /// The pop-up can read these through the item passed to it. friendID is also compared with
    /// guild member IDs to decide whether the guild-invite button is shown.
    /// </summary>
    public string friendID=string.Empty;
    public string guildID=string.Empty;
    public string fbID = string.Empty;

    /// <summary>
    /// Tracks whether a click left the friend buttons showing. Both OnClickItem and
    /// hideFriendSpecialButtons invert it.
    /// </summary>
    bool itemBtnActive=false;

    itemType myItemType;
    public int friendFame=0;
    /// <summary>
    /// Default texts that are run through Localization.Localize. The invite texts get the player's
    /// name only where the localized string contains the #user token.
    /// </summary>
    public string messageGuildInvite = " invited you to join his Dream Team ";
    public string messageFriendInvite = " wants to be your friend!";
    public string messageWins = "Wins: ";
    public List<Texture2D> userListAvatars = new List<Texture2D>();

    protected void Awake()
    {
    }

    void OnDestroy()
    {


    }
	#region Methods
    /// <summary>
    /// Fill a Game Friend Item with the data received
    /// </summary>
    /// <param name="searchInfo">Search info.</param>
    public void fillGameFriendItem(SocialData.SearchInfo searchInfo)
    {
        // Each fill method sets every one of the five layout objects and the shared labels and
        // buttons. Rows can be refilled with another layout and no stale part stays visible.
        myItemType = itemType.gameFriend;
        itemGameFriend.SetActive(true);
        nameLabel.gameObject.SetActive(true);
        winsLabel.gameObject.SetActive(true);
        fameLabel.gameObject.SetActive(true);
        photoSprite.gameObject.SetActive(true);
        itemFacebookFriend.SetActive(false);
        itemFriendshipInvitation.SetActive(false);
        itemGuildInvitation.SetActive(false);
        itemSearchResult.SetActive(false);
        messageLabel.gameObject.SetActive(false);
        callMatchBtn.gameObject.SetActive(false);
        guildInviteBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        friendID = searchInfo.playerID;
        friendFame = searchInfo.playerFame;
        nameLabel.text = searchInfo.playerName;
        // The wins text is the localized prefix, a colon and the victory count, for example the
        // prefix followed by ": 12" for 12 victories.
        winsLabel.text = Localization.Localize(messageWins)+": "+(searchInfo.playerVictories).ToString();
        fameLabel.text = (searchInfo.playerFame).ToString();
    }

    /// <summary>
    /// Fill a Facebook Friend Item with the data received
    /// </summary>
    /// <param name="searchInfo">Search info.</param>
    public void fillFacebookFriendItem(SocialData.SearchInfo searchInfo)
    {
        myItemType = itemType.fbFriend;
        itemFacebookFriend.SetActive(true);
        nameLabel.gameObject.SetActive(true);
        winsLabel.gameObject.SetActive(true);
        fameLabel.gameObject.SetActive(true);
        photoSprite.gameObject.SetActive(true);
        itemGameFriend.SetActive(false);
        itemFriendshipInvitation.SetActive(false);
        itemGuildInvitation.SetActive(false);
        itemSearchResult.SetActive(false);
        messageLabel.gameObject.SetActive(false);
        callMatchBtn.gameObject.SetActive(false);
        guildInviteBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        friendID = searchInfo.playerID;
        friendFame = searchInfo.playerFame;
        // The Facebook link is the key used to find this friend's picture in the controller's
        // loaded list.
        fbID=searchInfo.facebookLink;
        nameLabel.text = searchInfo.playerName;
        winsLabel.text = Localization.Localize(messageWins)+": "+(searchInfo.playerVictories).ToString();
        fameLabel.text = (friendFame).ToString();
        // The list is searched linearly. If no entry matches, or the matching entry has no photo,
        // the placeholder sprite stays visible.
        foreach (FacebookController.FacebookPictureItem item in FacebookController.Instance.MyFBPictures)
        {
            if (item.facebookLink == fbID)
            {
                if (item.photo != null)
                {
                    photoSprite.gameObject.SetActive(false);
                    fbPhoto.mainTexture = item.photo;
                }
                // The loop stops at the first matching link even when that entry has no photo, so
                // later duplicates are never checked.
                break;
            }
        }
    }

    /// <summary>
    /// Fill a FriendshipInvitation Item with the data received
    /// </summary>
    /// <param name="friendRequest">Friend request.</param>
    public void fillFriendshipInvitationItem(DataManager.FriendRequest friendRequest)
    {
        myItemType = itemType.friendRequest;
        itemFriendshipInvitation.SetActive(true);
        fameLabel.gameObject.SetActive(true);
        messageLabel.gameObject.SetActive(true);
        photoSprite.gameObject.SetActive(true);
        itemGameFriend.SetActive(false);
        itemFacebookFriend.SetActive(false);
        itemGuildInvitation.SetActive(false);
        itemSearchResult.SetActive(false);
        // The name label is hidden in this layout, but its text is still set below as the source
        // of the name put into the message.
        nameLabel.gameObject.SetActive(false);
        winsLabel.gameObject.SetActive(false);
        callMatchBtn.gameObject.SetActive(false);
        guildInviteBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        friendID = friendRequest.friendID;
        friendFame = friendRequest.fame;
        nameLabel.text = friendRequest.friendName;
        // Replace swaps in the name only where the localized text contains #user. The default text
        // has no such token, so it is shown unchanged.
        messageLabel.text = Localization.Localize(messageFriendInvite).Replace("#user", nameLabel.text);
        fameLabel.text = friendRequest.fame.ToString();
    }

    /// <summary>
    /// Fill a GuildInvitation Item with the data received
    /// </summary>
    /// <param name="guildInvitation">Guild invitation.</param>
    public void fillGuildInvitationItem(GuildData.GuildInvitation guildInvitation)
    {
        myItemType = itemType.guildRequest;
        itemGuildInvitation.SetActive(true);
        messageLabel.gameObject.SetActive(true);
        itemGameFriend.SetActive(false);
        itemFacebookFriend.SetActive(false);
        itemFriendshipInvitation.SetActive(false);
        itemSearchResult.SetActive(false);
        nameLabel.gameObject.SetActive(false);
        winsLabel.gameObject.SetActive(false);
        fameLabel.gameObject.SetActive(false);
        photoSprite.gameObject.SetActive(false);
        callMatchBtn.gameObject.SetActive(false);
        guildInviteBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        friendID = guildInvitation.ownerID;
        // guildID holds the guild's name as given by the invitation, not a separate identifier.
        guildID = guildInvitation.guildName;
        nameLabel.text = guildInvitation.ownerName;
        messageLabel.text = Localization.Localize(messageGuildInvite).Replace("#user", nameLabel.text);

        // The shield builder takes a GuildInfo, so a temporary one is filled with only the shape
        // and three colors from the invitation.
        GameData.GuildInfo tempGuildInfo = new GameData.GuildInfo();
        tempGuildInfo.ShieldShape = guildInvitation.shieldShape;
        tempGuildInfo.Color1 = guildInvitation.color1;
        tempGuildInfo.Color2 = guildInvitation.color2;
        tempGuildInfo.Color3 = guildInvitation.color3;

        Debug.Log("Shield: "+guildInvitation.shieldShape);
        Debug.Log("color1: "+guildInvitation.color1);
        Debug.Log("color2: "+guildInvitation.color2);
        Debug.Log("color3: "+guildInvitation.color3);

        guildShield.GetComponent<UIShieldBuilder>().SetWithGuildInfo(tempGuildInfo);
    }

    /// <summary>
    /// Fill a new search result item with the data received
    /// </summary>
    /// <param name="searchInfo">Search info.</param>
    public void fillNewResultItem(SocialData.SearchInfo searchInfo)
    {
        myItemType = itemType.searchResult;
        // Only this layout keeps the whole search record on the item, so the pop-up can read it
        // later.
        this.searchInfo=searchInfo;
        itemSearchResult.SetActive(true);
        nameLabel.gameObject.SetActive(true);
        fameLabel.gameObject.SetActive(true);
        photoSprite.gameObject.SetActive(true);
        itemFacebookFriend.SetActive(false);
        itemFriendshipInvitation.SetActive(false);
        itemGuildInvitation.SetActive(false);
        itemGameFriend.SetActive(false);
        messageLabel.gameObject.SetActive(false);
        winsLabel.gameObject.SetActive(false);
        callMatchBtn.gameObject.SetActive(false);
        guildInviteBtn.gameObject.SetActive(false);
        deleteBtn.gameObject.SetActive(false);
        friendID = searchInfo.playerID;
        friendFame = searchInfo.playerFame;
        nameLabel.text = searchInfo.playerName;
        winsLabel.text = Localization.Localize(messageWins)+": "+(searchInfo.playerVictories).ToString();
        fameLabel.text = (searchInfo.playerFame).ToString();
    }

    /// <summary>
    /// The handlers take the sending object, as NGUI button messages pass it. Each one ignores the
    /// sender and hands this item to the pop-up.
    /// </summary>
    void OnCallMatch(GameObject sender)
    {
        socialPopUp.OnCallMatch(this);
    }

    void OnGuildInvite(GameObject sender)
    {
        socialPopUp.OnGuildInvite(this);
    }

    void OnAcceptFriendship(GameObject sender)
    {
        socialPopUp.OnAcceptFriendship(this);
    }

    void OnRejectFriendship(GameObject sender)
    {
        socialPopUp.OnRejectFriendship(this);
    }
    void OnDeleteFriend(GameObject sender)
    {
        socialPopUp.OnDeleteFriend(this);
    }
    void OnAcceptGuild(GameObject sender)
    {
        socialPopUp.OnAcceptGuild(this);
    }

    void OnRejectGuild(GameObject sender)
    {
        socialPopUp.OnRejectGuild(this);
    }

    void OnAddFriend(GameObject sender)
    {
        socialPopUp.OnAddFriend(this);
    }

    void OnClickItem(GameObject sender)
    {
        Debug.Log("OnClickItem");
        itemBtnActive = !itemBtnActive;
        // Rows that are not friends still flip the flag on each click but show no buttons.
        if (myItemType == itemType.gameFriend|| myItemType == itemType.fbFriend)
        {
            if (itemBtnActive)
            {
                // Other rows' special buttons are cleared through the pop-up before this row's
                // buttons are shown.
                socialPopUp.HideAllSpecialButtons();
                itemBtnActive = !itemBtnActive;
                callMatchBtn.gameObject.SetActive(true);
                // The guild-invite button needs three things: the player owns a guild, the
                // friend's fame reaches the guild threshold, and the friend is not already a
                // member.
                if (GuildData.IsGuildOwner)
                {
                    // For example, with a threshold of 10, a friend with fame 10 or 12 qualifies
                    // and one with fame 9 does not.
                    if (this.friendFame >= ParametersData.LevelToGuildCenter)
                    {
                        guildInviteBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        guildInviteBtn.gameObject.SetActive(false);
                    }
                    // The whole member list is scanned. Any member whose ID matches friendID hides
                    // the button, even if the fame check just showed it.
                    for (int i = 0; i < GuildData.PlayerGuildInfo.MembersInfo.Count; i++)
                    {
                        if (GuildData.PlayerGuildInfo.MembersInfo[i].ID == friendID)
                        {
                            guildInviteBtn.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    guildInviteBtn.gameObject.SetActive(false);
                }

                // Facebook friends get call-match and possibly guild-invite, but only game friends
                // can be deleted from the list.
                if (myItemType == itemType.gameFriend)
                {
                    deleteBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                // The toggle has turned the flag off, so all three friend buttons are hidden.
                callMatchBtn.gameObject.SetActive(false);
                guildInviteBtn.gameObject.SetActive(false);
                deleteBtn.gameObject.SetActive(false);
            }
        }  
    }

    public void hideFriendSpecialButtons()
    {
        // A row whose flag is already off is left alone, so calling this on every row only changes
        // rows that had been toggled on.
        if(itemBtnActive)
        {
            if (myItemType == itemType.gameFriend|| myItemType == itemType.fbFriend)
            {
                callMatchBtn.gameObject.SetActive(false);
                guildInviteBtn.gameObject.SetActive(false);
                deleteBtn.gameObject.SetActive(false);
            }
            // The flag is cleared for any layout, including non-friend rows whose buttons were
            // never touched.
            itemBtnActive = !itemBtnActive;
        }
    }

    #endregion
}
