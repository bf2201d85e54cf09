using System;
using UnityEngine;

public class HealthBehaviour : MonoBehaviour 
{
    private float currentHealth;
	private float maximumHealth;
	private float regenerationPerSecond;

    private Character character;

	/// <summary>
	/// Starts as an empty handler so it can be raised without a null check.
	/// </summary>
	public event Action OnDie = () => {};

	public static event Action<float, Character> OnHealthChange = (a,b) => { };
	public static event Action<float, Character> OnHealthRatioChange = (a,b) => { };

	public float CurrentHealth 
	{
		get 
		{
			return currentHealth;
		}
		internal set 
		{
			float lastCurHealth = currentHealth;
			// Kept within 0 to maximum. Set MaximumHealth before health, or the value clamps to 0.
			currentHealth = Mathf.Clamp(value, 0f, maximumHealth);

			if (currentHealth != lastCurHealth)
			{
                OnHealthChange(currentHealth, GetComponent<Character>());
                OnHealthRatioChange(maximumHealth > 0f ? (currentHealth / maximumHealth) : 0f, GetComponent<Character>());
			}

            // Raised on every assignment while health is at zero, so a hit on a fighter with none
            // left raises it again.
            if (currentHealth <= float.Epsilon)
            {
                OnDie();
            }
		}
	}

	public float CurrentHealthRatio 
	{
		get 
		{
            return maximumHealth > 0f ? currentHealth / maximumHealth : 0f;
		}
	}

	public float MaximumHealth 
	{
		get 
		{
			return maximumHealth;
		}
		set 
		{
            maximumHealth = value > 0f ? value : 0f;
		}
	}

	public float RegenerationPerSecond 
	{
		get 
		{
			return regenerationPerSecond;
		}
		set 
		{
			regenerationPerSecond = value;
		}
	}

    private void Awake()
    {
        character = GetComponent<Character>();
    }

    private void FixedUpdate()
    {
        // Regeneration runs each physics step. At 2 per second and a 0.02 s step, that adds 0.04
        // per step. Without regeneration health is left alone, so it raises no OnDie each step.
        if (regenerationPerSecond != 0f)
            CurrentHealth += regenerationPerSecond * Time.fixedDeltaTime;

        //fight data for summary
        if (FightManager.fightType != FightType.Tutorial)
        {
            if (character.IsPlayable)
            {
                // The summary records health truncated to an int, not the total amount healed.
                FightManager.me.currentRound.playerHeal = (int)CurrentHealth;
            } else
            {
                FightManager.me.currentRound.enemyHeal = (int)CurrentHealth;
            }
        }
    }

    public void AddHealth(float healthAmount)
	{
        // Negative amounts are treated as 0, so Add and Subtract never move health the wrong way.
        CurrentHealth = CurrentHealth + (healthAmount > 0f ? healthAmount : 0f);
	}

    public void SetHealth(float healthAmount)
	{
		// Any value is accepted and then clamped by the setter.
		CurrentHealth = healthAmount;
	}

    public void SubtractHealth(float healthAmount)
	{
		CurrentHealth = CurrentHealth - (healthAmount > 0f ? healthAmount : 0f);
	}
}
