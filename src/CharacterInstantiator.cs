/*
 * Assembles a fight scene when SetUp is called: copies the chosen boxers and gear from
 * FightManager's static fields, reuses or instantiates one player and one enemy, finds or creates
 * a camera, wires the CPU inputs and shows the battle GUI. SetUp also publishes this instance
 * through the static me. Each boxer gets its opponent, start position, input source, mesh and
 * CharacterInfo, and CharactersReposition later returns both to their start spots.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterInstantiator : MonoBehaviour
{
    public static CharacterInstantiator me;

    #region Inspector fields
    [Header("Initialization parameters")]
    [SerializeField]
    CharacterInfo playerInfo;
    [SerializeField]
    CharacterInfo enemyInfo;
    [SerializeField]
    Vector3 playerStartPosition;
    [SerializeField]
    Vector3 enemyStartPosition;

    [SerializeField]
    int enemyGlovesID = 0;
    [SerializeField]
    int enemyPantsID = 0;
    [SerializeField]
    int playerGlovesID = 0;
    [SerializeField]
    int playerPantsID = 0;
    [Header("GUI parameters")]
    [SerializeField]
    GameObject customBattleGUI;
    [Header("Input parameters")]
    [SerializeField]
    BaseInputs playerInputs;
    [SerializeField]
    BaseInputs cpuInputs;
	#endregion

    #region private fields
    Character player;
    Character enemy;
    CameraController cameraController;
	#endregion

    #region Properties
    public Character Player
    {
        get
        {
            return player;
        }
    }

    public Character Enemy
    {
        get
        {
            return enemy;
        }
    }

    public CameraController CameraController
    {
        get
        {
            return cameraController;
        }
    }

	public BaseInputs CpuInputs
	{
		get
		{
			return cpuInputs;
		}
	}

	public BaseInputs PlayerInputs
	{
		get
		{
			return playerInputs;
		}
	}
	#endregion

	#region Initializers
	public void SetUp()
    {
        me = this;


        // FillData must run first, because the setup below reads the infos and gear IDs it copies.
        FillData();
        CheckCharactersInScene();
        CheckCameraInScene();
        SetUpInputs();

        customBattleGUI.gameObject.SetActive(true);


    }

    void FillData()
    {
        playerInfo = FightManager.player;
        enemyInfo = FightManager.enemy;

        enemyGlovesID = FightManager.glovesFoeID;
        playerGlovesID = FightManager.glovesPlayerID;
        playerPantsID = FightManager.pantsPlayerID;
        enemyPantsID = FightManager.pantsFoeID;
    }

    void CheckCharactersInScene()
    {
        // The first playable and first non-playable boxers already in the scene are kept and every
        // other Character object is destroyed. A missing side is instantiated from its prefab and
        // keeps the prefab's IsPlayable until SetUpPlayer or SetUpEnemy overwrites it.
        List<Character> charactersInScene = new List<Character>(FindObjectsOfType<Character>());

        player = charactersInScene.Find((x) => x.IsPlayable == true);
        enemy = charactersInScene.Find((x) => x.IsPlayable == false);

        RemoveNotUsedCharacters(charactersInScene);

        if (player == null)
        {
            player = Instantiate<Character>(playerInfo.CharacterPrefab);
        }
        if (enemy == null)
        {
            enemy = Instantiate<Character>(enemyInfo.CharacterPrefab);
        }

        SetUpPlayer();
        SetUpEnemy();
    }

    void CheckCameraInScene()
    {
        cameraController = FindObjectOfType<CameraController>();

        // With no CameraController in the scene, a bare object with a Camera and a
        // CameraController is created.
        if (cameraController == null)
        {
            GameObject empty = new GameObject();
            empty.AddComponent<Camera>();
            cameraController = empty.AddComponent<CameraController>();
        }

        SetUpCamera();
    }

    void SetUpPlayer()
    {
        player.name = "Player";
        player.IsPlayable = true;
        player.Enemy = enemy;
        // The position is local, so it is relative to any parent the boxer has.
        player.transform.localPosition = playerStartPosition;
        player.Inputs = playerInputs;

        // The visual mesh, with its CharacterAnimator, is spawned as a child at the boxer's
        // position.
        GameObject mesh = Instantiate(playerInfo.CharacterMesh.gameObject,player.transform.position,Quaternion.identity,player.transform);
		player.characterInfo = playerInfo;

        // Textures are set on this renderer's own material, so each boxer shows its own gear. The
        // IDs index the GameManager texture arrays without a bounds check.
        if(playerInfo.Identifier == 0)
        {
            mesh.GetComponent<CharacterAnimator>().gloves.material.SetTexture("_MainTex", GameManager.Instance.glovesTextures[playerGlovesID]);
            mesh.GetComponent<CharacterAnimator>().pants.material.SetTexture("_MainTex", GameManager.Instance.pantsTextures[playerPantsID]);
        }
        
    }

	public void EnemyKO()
	{
		enemy.ForceKO();
	}

    public void DoubleKO()
    {
        // ForceKO ignores the opponent's state, so both boxers end up knocked out.
        player.ForceKO();
        enemy.ForceKO();
    }

	void SetUpEnemy()
    {
        enemy.name = "Enemy";
        enemy.IsPlayable = false;
        enemy.Enemy = player;
        enemy.transform.localPosition = enemyStartPosition;
        enemy.Inputs = cpuInputs;

        GameObject mesh = Instantiate(enemyInfo.CharacterMesh.gameObject, enemy.transform.position, Quaternion.identity,enemy.transform);
        // Turned 180 degrees so it starts facing the player.
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        enemy.characterInfo = enemyInfo;


        if (enemyInfo.Identifier == 0)
        {
            mesh.GetComponent<CharacterAnimator>().gloves.material.SetTexture("_MainTex", GameManager.Instance.glovesTextures[enemyGlovesID]);
            mesh.GetComponent<CharacterAnimator>().pants.material.SetTexture("_MainTex", GameManager.Instance.pantsTextures[enemyPantsID]);
        }
        


    }

    void SetUpInputs()
    {
        if (cpuInputs != null)
        {
            // The CPU controller learns which boxer it moves and which one it fights.
            cpuInputs.GetComponent<CPUInputs>().controlledCharacter = enemy;
            cpuInputs.GetComponent<CPUInputs>().foeCharacter        = player;
        }        
    }

    void SetUpCamera()
    {
        if (cameraController != null)
        {
            cameraController.Player = player;
            cameraController.Enemy = enemy;
        }
    }

    void RemoveNotUsedCharacters(List<Character> characters)
    {
        foreach (Character character in characters)
        {
            // The whole boxer is removed, not only its script.
            if (character != player && character != enemy)
                Destroy(character.gameObject);
        }
    }
    #endregion

    #region Public methods
    public void CharactersReposition()
    {
        // The enemy's rotation is set in world space and the player's in local space.
        enemy.transform.localPosition = enemyStartPosition;
        enemy.transform.rotation = Quaternion.Euler(0, 180, 0);
        player.transform.localPosition = playerStartPosition;
        player.transform.localRotation = Quaternion.identity;

    }
    #endregion
}
