/*
 * On start, sets each listed object's Text to the translated string whose key is the object's own
 * name. Objects without a Text or without a matching key are logged and their text is left as it
 * is.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationAdapter : MonoBehaviour
{
    public GameObject[] textObjects;

    // Use this for initialization
	void Start ()
    {
        var l = Localization.getInstance();
        foreach (GameObject go in textObjects)
        {
            var l_title = go.GetComponent<Text>();

            if (l_title != null)
            {
                if (l.Strings.ContainsKey(go.name))
                    l_title.text = l.Strings[go.name];
                else
                    Debug.LogError(go.name + " is not in localization strings");
            }
            else
            {
                Debug.LogError(go.name + " has no Text components");
            }
        }
    }
}
