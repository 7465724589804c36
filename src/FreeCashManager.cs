/*
 * Keeps two persisted values in SecurePlayerPrefs under one key, stored as the text "mask@ticks":
 * a bitmask of used social rewards and the time of the last daily bonus. Init sets the passphrase
 * and loads the values only once. Callers change the values through the helpers and must call Save
 * to persist them.
 */
using System;
using UnityEngine;

public static class FreeCashManager
{
	//file storage params
	private const string KEY = "FREE_CASH_PARAMS_KEY";
	private const string PASS1 = "H6R$";
	private const string PASS2 = "P98G";
	private const string PASS3 = "{k0*";
	private const string PASS4 = "Gf$D";
	private const char separator = '@';
	//storage params
	public static byte socialUsedMask = 0;
	public static DateTime lastDailyBonus = new DateTime(0);

	private static string pass;
	private static bool isLoaded = false;

	public static void Init()
	{
		if(isLoaded) {
			return;
		}

        pass ="H6R$-P98G-{k0*-Gf$D";
		
		Load();
	    
		isLoaded = true;
    }

	public static void Load()
	{
        if(SecurePlayerPrefs.HasKey(KEY))
        {
            string tempStr = String.Empty;
            try
            {
                tempStr = SecurePlayerPrefs.GetString(KEY, String.Empty, pass);
            } catch {
				//data was changed
                return;
			}
            
            //if the stored string is empty
            if(tempStr.Length==0) {
                return;
            }
            
            // Malformed data is ignored. Fewer than two fields keeps the defaults, and if the mask
            // parses but the ticks do not, only the mask is updated.
            string[] strings = tempStr.Split(new char[] {separator});

            if(strings.Length<2) {
                return;
            }
            
            //load storage params
            try {
                socialUsedMask = byte.Parse(strings[0]);
                lastDailyBonus = new DateTime(long.Parse(strings[1]));
            } catch {                
            }
        }
	}

	public static void Save()
	{
		//temporary string buffer for parsing
        string tmpStr = socialUsedMask.ToString()+separator+lastDailyBonus.Ticks.ToString();
        SecurePlayerPrefs.SetString(KEY, tmpStr, pass);
        PlayerPrefs.Save();
	}

    #region storage getters/setters section

    public static bool isDailyBonusEnabled()
    {
        // True once at least one whole day has passed. With the default of zero ticks this always
        // holds.
        TimeSpan diff = DateTime.Now-lastDailyBonus;

        return diff.Days>=1;
    }

    public static bool isSocilanEnabled(SocialMask mask) {
        return (socialUsedMask & (byte)mask)==0; 
    }

    public static void DisableSocial(SocialMask mask) {
        socialUsedMask |= (byte)mask;
    }

    #endregion
}
