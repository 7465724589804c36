/*
 * The start: loads level 1 as the engine would, drags three blocks onto the basement with the
 * pointer, sends the contacts the physics engine would, presses Done and OK once the tower holds,
 * lets the score run and prints the results. Progress stays in PlayerPrefs between runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Level1Scene.Register();
        LevelsController.LevelIndex = 1;
        SceneManager.LoadScene("Level1");
        Player.Frame();
        Player.Frame();

        var height = UnityEngine.Object.FindObjectsOfType<ToweerHeight>()[0];
        var score = height.GetComponent<LevelScore>();
        GameObject below = GameObject.Find("Basement");
        float top = below.GetComponent<SpriteRenderer>().bounds.max.y;
        for (int i = 1; i <= 3; i++)
        {
            var block = GameObject.Find("Block" + i);
            Drag(block, new Vector3(0, top + 0.5f, 0));
            Contact(block, below);
            below = block;
            top += 1f;
        }

        for (int i = 0; i < 600 && !height.doneButton.GetComponent<Button>().interactable; i++)
            Player.Frame();
        Click(GameObject.Find("Done"));
        Click(GameObject.Find("OK"));
        for (int i = 0; i < 600 && score.busy; i++)
            Player.Frame();

        Console.WriteLine("Tower height: " + height.currentHeight);
        Console.WriteLine("Income: " + score.Income);
        Console.WriteLine("Wallet: " + PlayerPrefsEncypted.getInstance().wallet);
        Console.WriteLine("Highest unlocked level: " + PlayerPrefsEncypted.getInstance().maxLevel);
    }

    /// <summary>Presses the pointer on the block's selection, moves it to the point and lets go.</summary>
    public static void Drag(GameObject block, Vector3 to)
    {
        var selection = block.transform.Find("tt_block_selection").GetComponent<SpriteRenderer>();
        Player.Pointer(Camera.main.WorldToScreenPoint(selection.bounds.center), true);
        Player.Frame(0.5f);
        Player.Pointer(Camera.main.WorldToScreenPoint(to), true);
        Player.Frame();
        Player.Pointer(Camera.main.WorldToScreenPoint(to), false);
        Player.Frame();
    }

    /// <summary>What the physics engine sends both bodies when one lands on the other.</summary>
    public static void Contact(GameObject a, GameObject b)
    {
        var point = new ContactPoint2D { point = (a.transform.position + b.transform.position) / 2 };
        a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b, contacts = new[] { point } });
        b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a, contacts = new[] { point } });
    }

    /// <summary>Clicks the button as the pointer would, then runs a frame.</summary>
    public static void Click(GameObject button)
    {
        button.GetComponent<Button>().OnPointerClick(new PointerEventData());
        Player.Frame();
    }
}
