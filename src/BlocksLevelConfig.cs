using UnityEngine;

public class BlocksLevelConfig : MonoBehaviour {

    public int obstacles_set;
    public int targetHeight = 3000;
    public int recordHeight = 5000;
    public LevelsController.Backgrounds bg;
    public int basement_set = 1;
    public bool craneRequired = true;
    public float targetShift = 0.0f;
}
