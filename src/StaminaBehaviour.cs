/*
 * Tracks a fighter's stamina between zero and its maximum and regenerates it every frame. All
 * changes go through the private CurrentStamina setter, which clamps the value and raises the
 * static change and ratio events only when the value actually moves. It raises OnStaminaDepleted
 * whenever the result is zero.
 */
using System;
using UnityEngine;

public class StaminaBehaviour : MonoBehaviour 
{
    private float currentStamina;
    private float maximumStamina;
    private float regenerationPerSecond;

	public event Action OnStaminaDepleted = () => {};
	 
	public static event Action<float, Character> OnStaminaChange = (a,b) => { };
	public static event Action<float, Character> OnStaminaRatioChange = (a,b) => { };

    public float CurrentStamina
    {
        get
        {
            return currentStamina;
        }
        private set
        {
            float lastCurStamina = currentStamina;
            // Set MaximumStamina first; while the maximum is 0, every value clamps to 0.
            currentStamina = Mathf.Clamp(value, 0f, maximumStamina);

            if (currentStamina != lastCurStamina)
            {
                OnStaminaChange(currentStamina, GetComponent<Character>());
                OnStaminaRatioChange(maximumStamina > 0f ? (currentStamina / maximumStamina) : 0f, GetComponent<Character>());
            }

            // Checked on every assignment, so with no regeneration an empty pool raises it each
            // frame.
            if (currentStamina <= float.Epsilon)
            {
                OnStaminaDepleted();
            }
        }
    }

	public float CurrentStaminaRatio 
	{
		get 
		{
            return maximumStamina > 0f ? currentStamina / maximumStamina : 0f;
		}
	}

	public float MaximumStamina 
	{
		get 
		{
			return maximumStamina;
		}
		set 
		{
            maximumStamina = value > 0f ? value : 0f;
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
    
    void Update()
    {
        // At 10 per second and 60 fps, this adds about 0.17 a frame.
        CurrentStamina += regenerationPerSecond * Time.deltaTime;
    }

    public void AddStamina(float staminaAmount)
	{
        CurrentStamina = CurrentStamina + (staminaAmount > 0f ? staminaAmount : 0f);
	}

	public void SetStamina(float staminaAmount)
	{
		CurrentStamina = staminaAmount;
	}

	public void SubtractStamina(float staminaAmount)
	{
		// Negative amounts count as zero, so neither Add nor Subtract can move stamina the wrong
		// way.
		CurrentStamina = CurrentStamina - (staminaAmount > 0f ? staminaAmount : 0f);
	}
}
