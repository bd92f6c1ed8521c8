using UnityEngine;

/// <summary>
/// Line of the tutorial story shown with a clip: who speaks (index into the speaker lists) and the
/// localization key of the text (empty for no line).
/// </summary>
public class StoryText : MonoBehaviour
{
	public int speaker;
	public string text = string.Empty;
}
