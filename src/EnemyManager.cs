/*
 * Runs the current enemy's health, action timer and stun through UI sliders. SetEnemy loads an
 * Enemy and resets both sliders. Update then fills the speed slider over time and, when it is
 * full, either heals or pushes attack cards onto the player's grid. Damage, block and stun arrive
 * from the player's cards through GetDamage, BlockAttack and Stun.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyManager : MonoBehaviour
{
    public bool pause;
    public bool alive;
    public Slider health;
    public Text healthText;
    public Slider speed;
    public float stun = 0;
    public Enemy enemy;

    public Sprite fx_heal;
    public Sprite fx_hit;
    public Sprite fx_attack;
    public Sprite fx_specialAttack;

    public Animator animator;
    public Image fxImage;
    
    void Awake()
    {
        // The image stays hidden until SetEnemy gives it a sprite.
        GetComponent<Image>().enabled = false;
    }

    public void SetEnemy(Enemy e)
    {
        enemy                  = e;
        GetComponent<Image>().sprite  = enemy.sprite;
        GetComponent<Image>().enabled = true;
        health.maxValue        = enemy.health;
        health.value           = health.maxValue;
        speed.maxValue         = enemy.speed;
        // The speed slider counts up in seconds to enemy.speed, so speed 2 means one action every
        // 2 seconds.
        speed.value            = 0;
        alive = true;
        healthText.text = health.value + "/" + health.maxValue;
    }

    // Update is called once per frame
    void Update()
    {

        if (pause)
            return;

        if (!alive) return;

        // Death is checked here each frame, not in GetDamage, so it is noticed on the next
        // unpaused frame. A dead enemy no longer acts.
        if (health.value <= 0) { Death(); return; }
        
        // Stun counts down in seconds and halts the action timer while it lasts.
        if(stun > 0)
        {
            stun -= Time.deltaTime;
            return;
        }

        if (speed.value < speed.maxValue)
        {
            speed.value += Time.deltaTime;
        }
        else
        {
            speed.value = 0;

            // Range(0, 10) gives 0 to 9, so 4 of 10 rolls pass. The heal also needs health at or
            // under 35%, for example 3 of 10.
            if (enemy.canHeal && Random.Range(0, 10) <= 3 && health.value / health.maxValue <= .35f)
            {
                // Slider values are clamped to maxValue, so healing cannot go past full health.
                health.value += enemy.healAmount;
                healthText.text = health.value + "/" + health.maxValue;
                fxImage.sprite = fx_heal;
                animator.SetTrigger("heal");
            }
            else
            {
                // 26 of 100 rolls pass. A special also needs a second action card besides the
                // basic attack at index 0.
                if (Random.Range(0, 100) <= 25 && enemy.actionCard.Count > 1)
                {
                    fxImage.sprite = fx_specialAttack;
                    animator.SetTrigger("specialAttack");

                    ActionCard specialAttack = enemy.actionCard[Random.Range(1, enemy.actionCard.Count)];
                    // A special card fills as many grid spaces as its power.
                    for (int i = 0; i < specialAttack.power; i++)
                    {
                        FindObjectOfType<GridManager>().AddToGrid(specialAttack);
                    }
                }
                else
                {
                    fxImage.sprite = fx_attack;
                    animator.SetTrigger("attack");
                    FindObjectOfType<GridManager>().AddToGrid(enemy.actionCard[0]);
                }

            }

        }
    }

    public void GetDamage(int damage)
    {
        health.value -= damage;
        healthText.text = health.value + "/" + health.maxValue;
        fxImage.sprite = fx_hit;
        animator.SetTrigger("hit");
    }

    public void BlockAttack()
    {
        // Restarts the action timer, which delays the coming action by a full cycle.
        speed.value = 0;
    }

    public void Stun(int duration)
    {
        // Overwrites any stun time left rather than adding to it.
        stun = duration;
    }

    public void Death()
    {
        alive = false;
        GetComponent<Image>().enabled = false;
        FindObjectOfType<CombatManager>().EndCombat();
    }
}
