using UnityEngine;
using System;

/// <summary>
/// Popup that shows a message or a yes/no question.
/// </summary>
public class UIMessagePopup : UIPopUp
{
	/// <summary>
	/// Raised when a question closes without a yes answer.
	/// </summary>
	public static event Action OnNoClicked;

	/// <summary>
	/// Question prefab.
	/// </summary>
	public GameObject questionFormat;

	/// <summary>
	/// Message prefab.
	/// </summary>
	public GameObject messageFormat;

	/// <summary>
	/// The desc label.
	/// </summary>
	public UILabel descLabel;

	/// <summary>
	/// The yes no callback.
	/// </summary>
	Action<bool>  yesNoCallback;

	/// <summary>
	/// The message callback.
	/// </summary>
	Action messageCallback;

	/// <summary>
	/// The is question.
	/// </summary>
	bool isQuestion;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		// At the beginning, the object is inactive.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{

	}

	/// <summary>
	/// Close the specified instance.
	/// </summary>
	public override void Close()
	{
		base.Close();

		Action onMessage = messageCallback;
		Action<bool> onAnswer = yesNoCallback;
		bool wasQuestion = isQuestion;

		// Cleared so that a later Close cannot report the same answer twice.
		messageCallback = null;
		yesNoCallback = null;

		if (onMessage != null)
			onMessage();

		if (onAnswer != null)
			onAnswer(false);

		// Any close of an open question that was not answered yes, including a plain dismissal,
		// counts as declined.
		if(wasQuestion && OnNoClicked != null)
			OnNoClicked();

	}

	/// <summary>
	/// Shows the question.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="callback">Callback.</param>
	public void ShowQuestion(string message, bool localized, Action<bool> callback = null)
	{
		Open();
		isQuestion = true;
		descLabel.text = localized ? Localization.Localize(message) : message;
		yesNoCallback = callback;
		questionFormat.SetActive(true);
		messageFormat.SetActive(false);
	}

	/// <summary>
	/// Shows the message.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="callback">Callback.</param>
	public void ShowMessage(string message, bool localized, Action callback = null)
	{
		Open();
		isQuestion = false;
		descLabel.text = localized ? Localization.Localize(message) : message;
		messageCallback = callback;
		messageFormat.SetActive(true);
		questionFormat.SetActive(false);
	}
		
	#region Events
	/// <summary>
	/// Yess the clicked.
	/// </summary>
	void YesClicked()
	{
		Action<bool> onAnswer = yesNoCallback;
		// Clearing the callback and the question flag before Close keeps Close from also reporting
		// false and raising OnNoClicked after a yes.
		yesNoCallback = null;
		isQuestion = false;
		
		Close();

		if (onAnswer != null)
			onAnswer(true);
	}
	#endregion
}
