/*
 * Tracks which blocks currently touch this base, keyed by each Block's Index, and rebroadcasts
 * block contacts through two events. Entering adds an entry only for a block not yet present, and
 * leaving removes that entry outright. AddCollision and RemoveCollision keep a count per block for
 * callers that manage contacts themselves. Each base takes a sequential index from a shared static
 * counter in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Base : MonoBehaviour, IEnumerator {
    /// <summary>
    /// Shared by all bases and only ever incremented, so indices keep rising for as long as the
    /// static lives.
    /// </summary>
    public static int counter = 0;
    public event System.Action<Collision2D> OnCollisionEnterEvent;
    public event System.Action<Collision2D> OnCollisionExitEvent;

    private int index;
    int curpos;
    Dictionary<int, Block.MyCollision> collisions = new Dictionary<int, Block.MyCollision>();

    public int Index
    {
        get { return index; }
    }

    void Start() {
        index = counter;
        counter++;
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if(coll.gameObject.tag == "Block") {
            var block = coll.gameObject.GetComponent<Block>();

            if(!collisions.ContainsKey(block.Index))
                AddCollision(block.Index, coll);

            if(OnCollisionEnterEvent != null)
                OnCollisionEnterEvent(coll);
        }
    }

    public void OnTriggerEnter2D(Collider2D collision) {
    }

    public void OnTriggerExit2D(Collider2D collision) {
    }

    void OnCollisionExit2D(Collision2D coll) {
        if(coll.gameObject.tag == "Block") {
            var block = coll.gameObject.GetComponent<Block>();

            if(collisions.ContainsKey(block.Index))
                collisions.Remove(block.Index);

            if(OnCollisionExitEvent != null)
                OnCollisionExitEvent(coll);
        }
    }

    public void AddCollision(int key, Collision2D value) {
        if(collisions.ContainsKey(key)) {
            // A repeated key raises the count instead of replacing the stored collision: two adds
            // give Count 2, which then needs two RemoveCollision calls.
            collisions[key].Count++;
        }
        else {
            collisions.Add(key, new Block.MyCollision(value));
        }
    }

    /// <summary>
    /// Precondition: the key is present. The exit event fires before the count drops, and the entry
    /// goes once the count reaches 0.
    /// </summary>
    public void RemoveCollision(int index) {
        if(OnCollisionExitEvent != null)
            OnCollisionExitEvent(collisions[index].Collision);

        collisions[index].Count--;
        if(collisions[index].Count <= 0) {
            collisions.Remove(index);
        }
    }

    public int CountCollisions() {
        return collisions.Count;
    }

    public bool ContainsKeyInCollision(int key) {
        return collisions.ContainsKey(key);
    }

    /// <summary>
    /// Throws when no collisions are stored.
    /// </summary>
    public Collision2D GetLastValue() {
        return collisions.Last().Value.Collision;
    }

    /// <summary>
    /// Counts curpos down to zero, then resets it to the collision count and returns false.
    /// </summary>
    public bool MoveNext() {
        if(curpos > 0) {
            curpos--;
            return true;
        }
        else {
            curpos = collisions.Count;
            return false;
        }
    }

    /// <summary>
    /// Enumerates the dictionary's key/value pairs directly, independent of curpos.
    /// </summary>
    public IEnumerator<KeyValuePair<int, Block.MyCollision>> GetEnumerator() {
        return collisions.GetEnumerator();
    }

    public void Reset() {
        curpos = collisions.Count;
    }

    public object Current {
        get { return collisions.ElementAt(curpos).Value; }
    }
}
