/*
 * Rebuilds a horizontal row of toggles. Create destroys the old ones, then instantiates count
 * copies of the prefab spaced step apart. Each copy joins this object's ToggleGroup, and the first
 * one is switched on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadioGroup : MonoBehaviour {
    public GameObject toggleButton;
    public List<GameObject> toggles = new List<GameObject>();
    public int count;
    public float step = 150f;

    public void Create(int count) {
        this.count = count;

        foreach (GameObject btn in toggles) {
            // Destroy only happens at the end of the frame, so detaching first removes the old
            // toggles from this parent right away.
            btn.transform.SetParent(null);
            Destroy(btn);
        }
        toggles.Clear();

        // For count 3 and step 150, the positions are -225, -75 and 75.
        float size = -count * step / 2;

        for (int i = 0; i < count; i++) {
            GameObject btn = Instantiate(toggleButton);
            btn.transform.SetParent(this.transform, false);
            btn.transform.localPosition = new Vector2(size, 0);
            size += step;
            toggles.Add(btn);
            Toggle toggle = btn.GetComponent<Toggle>();
            toggle.group = this.gameObject.GetComponent<ToggleGroup>();
            if (i == 0) {
                toggle.isOn = true;
            }
        }
    }
}
