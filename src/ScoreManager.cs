/*
 * Turns a level score into money. It takes 5% of the score, adds 5% per level above the first, and
 * adds a further 25% for a record. Rounded bonus parts are returned through ref.
 */
using UnityEngine;

public static class ScoreManager {
    public const float exchangeRate = 0.05f;            // Exchange rate for score to money
    public const float recordMultiplier = 1.25f;        // Bonus for record improvement
    public const float levelSubMultiplier = 0.05f;      // Bonus for level = 5%

    public static float GetLevelMultiplier(int levelIndex) {
        // Level 1 gives 1.0 and level 11 gives 1.5; an index below 1 gives less than 1.
        return 1 + (levelIndex - 1) * levelSubMultiplier;
    }

    public static int GetMoneyIncome(int levelIndex, int score, bool isRecord, ref int levelBonus, ref int recordBonus) {
        // Example: level 3, score 1000, record. The base is 50, times 1.1 gives 55 with levelBonus
        // 5. Times 1.25 gives 68.75, so recordBonus is 14 and the result is 69. Because each part
        // is rounded separately, the sum of the parts can differ from the result by one.
        float value = (float)score * exchangeRate;
        
        float levelStepMoney = value * GetLevelMultiplier(levelIndex);
        levelBonus = Mathf.RoundToInt(levelStepMoney - value);

        if (isRecord) {
            float recordStepMoney = levelStepMoney * recordMultiplier;
            recordBonus = Mathf.RoundToInt(recordStepMoney - levelStepMoney);
            return Mathf.RoundToInt(recordStepMoney);
        }
        recordBonus = 0;
        return Mathf.RoundToInt(levelStepMoney);
    }
}
