/*
 * Builds one text by joining the configured pieces in array order, localizing pieces flagged for
 * it, putting the score string in place of '#' in flagged pieces, and appending each piece's
 * posChar.
 */
using UnityEngine;

public class DynamicMessage : MonoBehaviour
{
    [System.Serializable]
    public class MessageComponent
    {
        public string text;
        public bool translate;
        public bool updateScore;
        public string posChar;
    }

    public MessageComponent[] components;

    public string GetMessage(string updScore)
    {
        string finalMessage = string.Empty;
        for (int i = 0; i < components.Length; i++)
        {
            MessageComponent component = components[i];
            string message = component.translate ? Localization.instance.Get(component.text) : component.text;
            if (component.updateScore)
            {
                // Every '#' in the piece is replaced, not only the first.
                message = message.Replace("#", updScore);
            }
            finalMessage += message + component.posChar;
        }
        return finalMessage;
    }
}
