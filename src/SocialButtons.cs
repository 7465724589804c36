/*
 * Shows the VK button when the localization language is Russian and the Google Plus button
 * otherwise, so exactly one of the two is active after Start.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialButtons : MonoBehaviour
{
    public GameObject vkButton;
    public GameObject googlePlusButton;

    public void Start()
    {
        if (Localization.getInstance().CurrectLanguage == SystemLanguage.Russian)
        {
            vkButton.SetActive(true);
            googlePlusButton.SetActive(false);
        }
        else
        {
            vkButton.SetActive(false);
            googlePlusButton.SetActive(true);
        }
    }
}
