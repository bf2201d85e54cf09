/*
 * Holds one selectable character's definition as an asset created from the editor menu. It stores
 * identity, price, prefab and mesh, health and stamina figures, combat stats and a combo tree. For
 * a career character, the strength, endurance and agility getters recompute the value from saved
 * experience through GameManager on every read.
 */
using UnityEngine;
using VelviZa;

[CreateAssetMenu(fileName = "New character info", menuName = "Character info")]
public class CharacterInfo : ScriptableObject {
	[Header("Character definition")]

	[SerializeField] private int identifier;
	/// <summary>
	/// The new keyword hides the inherited Object.name, so Name reads and writes this serialized
	/// field, not the asset's own name.
	/// </summary>
	[SerializeField] private new string name;
	[SerializeField] private Sprite portrait;
	[SerializeField] private Character characterPrefab;
	[SerializeField] private CharacterAnimator characterMesh;
	[SerializeField] private bool isCareerCharacter;
	[SerializeField] private int price;

	[Header("Numeric data")]

	[SerializeField] private float maximumHealth;
	[SerializeField] private float healthRegeneration;
	[SerializeField] private float maximumStamina;
	[SerializeField] private float staminaRegeneration;
	[SerializeField] private int strength;
	[SerializeField] private int endurance;
	[SerializeField] private int agility;

	[Header("Combo Graph Tree")]

	[SerializeField] private VelviZa.ComboTree comboTree;

	public int Identifier { get { return identifier; } }
	public int Price { get { return price; } }
	public string Name { get { return name; } set { name = value; } }
	public Sprite Portrait { get { return portrait; } }
	public Character CharacterPrefab { get { return characterPrefab; } }
	public CharacterAnimator CharacterMesh { get { return characterMesh; } }

	public bool IsCareerCharacter { get { return isCareerCharacter; } }
	public float MaximumHealth { get { return maximumHealth; } }
	public float HealthRegeneration { get { return healthRegeneration; } set { healthRegeneration = value; } }
	public float StaminaRegeneration { get { return staminaRegeneration; } }
	public float MaximumStamina { get { return maximumStamina; } }
	public int Strength {
		get {
			if(isCareerCharacter) {
				// The computed value overwrites the field, so for a career character a value set
				// through the setter lasts only until the next read.
				strength = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.strenghtExpirience);
			}
			return strength;
		}
		set { strength = value; }
	}
	public int Endurance {
		get {
			if(isCareerCharacter) {
				endurance = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.enduranceExpirience);
			}
			return endurance;
		}
		set { endurance = value; }
	}
	public int Agility {
		get {
			if(isCareerCharacter) {
				// Agility is derived from the speed experience entry.
				agility = GameManager.Instance.ExpirienceToStats(GameManager.Instance.SavedData.speedExpirience);
			}
			return agility;
		}
		set { agility = value; }
	}

	public ComboTree ComboTree { get { return comboTree; } }
}
