using UnityEngine;
using System.Collections.Generic;


public class Block : MonoBehaviour
{

    public static int counter = 0;
    private int index = 0;
    private bool fadeInFreezeProcecced = false;
    private float fadeTime;
    private float fadeDuration;

    public bool hasParachute;
    private float damageStore;
    private float damageStoreMax;
    private float demageThresholdVelocity;
    private float soundThresholdVelocity;
    public float damage;
    public Sprite damageSprite;
    public Transform explosion;
    private SpriteRenderer freezeSpriteRenderer;
    private SpriteRenderer freezeSpriteExtraRenderer;
    public GameObject frozen;
    public GameObject frozenExtra;
    public bool isFrozen = false;
    public Dictionary<int, MyCollision> collisions = new Dictionary<int, MyCollision>();
    public Dictionary<int, MyCollision> bases = new Dictionary<int, MyCollision>();
    public bool groungTouch = false;
    public float toughnessFactor = 0.5f;

    public int Index
    {
        get
        {
            return this.index;
        }
    }
   
    void Start()
    {
        index = counter;
        counter++;
        damageStore = damageStoreMax = GetComponent<Rigidbody2D>().mass;

        fadeInFreezeProcecced = false;
        freezeSpriteRenderer = frozen.GetComponent<SpriteRenderer>();
        if (frozenExtra != null)
        {
            freezeSpriteExtraRenderer = frozenExtra.GetComponent<SpriteRenderer>();
        }  
    }

    public void ClearCollisions()
    {
        RemoveParachute();
        foreach (KeyValuePair<int, MyCollision> item in collisions)
        {
            if (item.Value == null || item.Value.Collision.gameObject == null) continue; 
            Block block = item.Value.Collision.gameObject.GetComponent<Block>();
            if (block.collisions.ContainsKey(index))
            {
                block.collisions.Remove(index);
            }
        }

        foreach (KeyValuePair<int, MyCollision> item in bases)
        {
            if (item.Value.Collision.gameObject == null) continue;
            Base b = item.Value.Collision.gameObject.GetComponent<Base>();
            if (b.ContainsKeyInCollision(index))
            {
                b.RemoveCollision(index);
            }
        }
        collisions.Clear();
        bases.Clear();
        groungTouch = false;
    }

    /// <summary>
    /// Отделяет блок от парашюта, если блок имеет парашют
    /// </summary>
    /// <returns>Возвращает true, если убрал парашют у блока</returns>
    bool RemoveParachute()
    {
        if (hasParachute)
        {
            hasParachute = false;
            gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
            DistanceJoint2D joint = gameObject.GetComponent<DistanceJoint2D>();
            GameObject parachute = joint.connectedBody.gameObject;
            Destroy(parachute);
            Destroy(joint);
            return true;
        }
        return false;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag != "Parachute")
        {
            RemoveParachute();
        }

        if (coll.gameObject.tag == "Block")
        {
            Block block = coll.gameObject.GetComponent<Block>();
            if (collisions.ContainsKey(block.Index))
            {
                collisions[block.Index].Count++;
            }
            else
            {
                collisions.Add(block.Index, new MyCollision(coll));
            }
        }
        else if (coll.gameObject.tag == "Base")
        {
            Base b = coll.gameObject.GetComponent<Base>();
            if (bases.ContainsKey(b.Index))
            {
                bases[b.Index].Count++;
            }
            else
            {
                bases.Add(b.Index, new MyCollision(coll));
            }
        }
        else if (coll.gameObject.tag == "Ground")
        {
            groungTouch = true;
        }

        if (!isFrozen)
        {
            float demage = 0;
            if (coll.gameObject.tag == "Block" && coll.gameObject.GetComponent<Rigidbody2D>() != null)
            {
                Rigidbody2D block = GetComponent<Rigidbody2D>();
                Rigidbody2D block2 = coll.gameObject.GetComponent<Rigidbody2D>();
                demage = blockToBlockDamage(block, block2, coll.contacts[0]);
            }
            else
            {
                Rigidbody2D block = GetComponent<Rigidbody2D>();
                demage = blockToGroundDamage(block, coll.contacts[0]);
            }

            float effDemage = 0.01f * (1 - this.toughnessFactor) * demage;
            this.damageStore -= effDemage;
            damage = 1 - this.damageStore / this.damageStoreMax;
            if (damage > 0.5)
            {
                gameObject.GetComponent<SpriteRenderer>().sprite = this.damageSprite;
            }
            if (damage >= 1)
            {
                if (OptionsManager.sfxEnable)
                {
                    GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, OptionsManager.sfxVolume);
                }
                ClearCollisions();
                Instantiate(this.explosion, this.transform.position, Quaternion.identity);
                Destroy(this.gameObject);
            }
            else
            {
                if (OptionsManager.sfxEnable && effDemage / this.damageStoreMax > 0.02)
                {
                    GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, 10 * OptionsManager.sfxVolume * effDemage / this.damageStoreMax);
                }
            }
        }
    }

    private float blockToBlockDamage(Rigidbody2D block1, Rigidbody2D block2, ContactPoint2D contact)
    {
        Vector2 r1 = block1.position - contact.point;
        Vector2 r2 = block2.position - contact.point;

        // в м/сек
        Vector2 v1 = new Vector2(r1.y * block1.angularVelocity * 2 * Mathf.PI,
                                 -r1.x * block1.angularVelocity * 2 * Mathf.PI);
        Vector2 v2 = new Vector2(r2.y * block1.angularVelocity * 2 * Mathf.PI / 100,
                                 -r2.x * block1.angularVelocity * 2 * Mathf.PI / 100); // 2-й блок крутится хуже, чем первый
        // конвертирую в см/тик
        v1 /= 100000;
        v2 /= 100000;

        // Добавляю поступательное движение блоков, в итоге получаю плоский скалярный вектор скорости блоков в 
        // точках касания в см/тик
        v1 += block1.velocity;
        v2 += block2.velocity;


        // Получаю импульсы кинетической энергии в точках касания.
        Vector2 p1 = v1 * block1.mass;
        Vector2 p2 = v2 * block2.mass;

        float res = Mathf.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        return res;
    }

    private float blockToGroundDamage(Rigidbody2D block1, ContactPoint2D contact)
    {
        Vector2 r1 = block1.position - contact.point;

        // в м/сек
        Vector2 v1 = new Vector2(r1.y * block1.angularVelocity * 2 * Mathf.PI / 100,
                                 -r1.x * block1.angularVelocity * 2 * Mathf.PI / 100);

        // конвертирую в см/тик
        v1 /= 100000;

        // Добавляю поступательное движение блоков, в итоге получаю плоский скалярный вектор скорости блоков в 
        // точках касания в см/тик
        v1 += block1.velocity;


        // Получаю импульсы кинетической энергии в точках касания.
        Vector2 p1 = v1 * block1.mass;

        float res = Mathf.Sqrt(p1.x * p1.x + p1.y * p1.y);
        return res;
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Block")
        {
            Block block = coll.gameObject.GetComponent<Block>();
            if (collisions.ContainsKey(block.Index))
            {
                collisions[block.Index].Count--;
                if (collisions[block.Index].Count <= 0)
                {
                    collisions.Remove(block.Index);
                }
            }
        }
        else if (coll.gameObject.tag == "Base")
        {
            Base b = coll.gameObject.GetComponent<Base>();
            if (bases.ContainsKey(b.Index))
            {
                bases[b.Index].Count--;
                if (bases[b.Index].Count <= 0)
                {
                    bases.Remove(b.Index);
                }
            }
            
        }
        else if (coll.gameObject.tag == "Ground")
        {
            groungTouch = false;
        }
    }

    public void Freeze()
    {
        if (!this.isFrozen)
        {
            frozen.SetActive(true);
            if (frozenExtra != null) frozenExtra.SetActive(true);
            startFadeInFreeze(5.0f);
            this.isFrozen = true;
        }
    }

    public void Update()
    {
        fadeInFreeze();
    }

    /* FadeEffect */
    private void startFadeInFreeze(float duration)
    {
        fadeTime = 0f;
        fadeInFreezeProcecced = true;
        fadeDuration = duration;

        freezeSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        if (freezeSpriteExtraRenderer != null)
        {
            freezeSpriteExtraRenderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }      
    }

    private void fadeInFreeze()
    {
        if (fadeInFreezeProcecced)
        {
            fadeTime += Time.deltaTime;
            float v = Mathf.Lerp(0.0f, 1.0f, fadeTime / fadeDuration);
            freezeSpriteRenderer.color = new Color(1.0f, 1.0f, 1.0f, v);
            if (freezeSpriteExtraRenderer != null)
            {
                freezeSpriteExtraRenderer.color = new Color(1.0f, 1.0f, 1.0f, v);
            }
            if (fadeTime >= fadeDuration)
            {
                fadeInFreezeProcecced = false;
            }
        }
    }

    public class MyCollision
    {
        public MyCollision(Collision2D collision)
        {
            this.Collision = collision;
            this.Count = 1;
        }

        public Collision2D Collision
        {
            get;
            set;
        }

        public int Count
        {
            get;
            set;
        }
    }
}
