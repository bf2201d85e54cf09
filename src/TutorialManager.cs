/*
 * Runs the in-battle tutorial as one coroutine chain. TutorialSteps awaits Intro, Steps 1 to 9 and
 * End in fixed order; each shows a centre panel, turns on a gesture hint, and waits for a
 * condition before closing both. Steps wait on public static counters and flags they reset first,
 * on the joystick image being enabled, or on the player's IsBlocking. The CPU is stopped in Intro
 * and started in Step7, and End marks the tutorial done, saves and loads MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// This is assigned in Start, not Awake, so it stays null until this object's first frame.
    /// </summary>
    public static TutorialManager me;

    [SerializeField]
    Image leftSidePanel;
    [SerializeField]
    Image rightSidePanel;
    [SerializeField]
    public TextMeshProUGUI centerPanelTitle;
    [SerializeField]
    public TextMeshProUGUI centerPanelContent;
    [SerializeField]
    GameObject centerPanel;
    /// <summary>
    /// Taken from CustomBattleGUI.me.joystick in Start; Step1 waits for its enabled flag.
    /// </summary>
    Image joystickImage;


    public static int totalTapsForKO = 50;
    /// <summary>
    /// Progress counters polled by Steps 2 to 5; each step zeros its own counter on entry and waits
    /// for it to reach 2.
    /// </summary>
    public static int jabs = 0;
    public static int leftCrochettes = 0;
    public static int rightCrochettes = 0;
    public static int uppercuts = 0;
    public static int tapsInKO = 0;

    /// <summary>
    /// Flags awaited by Steps 7 to 9: blockedHit and dodge are cleared and awaited true, while ko
    /// is set true and awaited false.
    /// </summary>
    public static bool blockedHit;
    public static bool dodge;
    public static bool revive;
    public static bool ko;
    public static bool fight = false;

    [SerializeField]
    GameObject leftGUI;
    [SerializeField]
    GameObject rightGUI;
    [SerializeField]
    GameObject rightTap;
    [SerializeField]
    GameObject leftTap;
    [SerializeField]
    GameObject swipeUp;
    [SerializeField]
    GameObject swipeLeft;
    [SerializeField]
    GameObject swipeRight;
    [SerializeField]
    GameObject swipeDown;
    [SerializeField]
    GameObject doubleTap;

    /// <summary>
    /// Shared by Steps 1 to 5. Steps 2 to 5 first show whatever the previous step left here, and
    /// their loop replaces it before the first yield.
    /// </summary>
    string title;
    string content;
    /// <summary>
    /// A rich-text colour tag pair wrapped around the highlighted words of each hint.
    /// </summary>
    string redColor = "<color=#FF7474FF>";
    string endColor = "</color>";
    void Start()
    {
        me = this;


        // Requires CustomBattleGUI.me to be set before this Start runs.
        joystickImage = CustomBattleGUI.me.joystick.GetComponent<Image>();
        StartCoroutine(TutorialSteps());
    }

    /// <summary>
    /// Updates the texts without changing visibility, for the counting loops that rewrite them
    /// every 0.2 s.
    /// </summary>
    void RefreshPanel(string title, string content)
    {
        centerPanelTitle.text = title;
        centerPanelContent.text = content;
    }

    void ShowCenterPanel(string title, string content)
    {
        centerPanelTitle.text = title;
        centerPanelContent.text = content;
        centerPanel.SetActive(true);
    }

    public void CloseCenterPanel()
    {
        centerPanel.SetActive(false);
    }
    /// <summary>
    /// Each yield return runs a step to completion before the next starts, so steps never overlap.
    /// </summary>
    public IEnumerator TutorialSteps()
    {
        yield return Intro();
        yield return Step1();
        yield return Step2();
        yield return Step3();
        yield return Step4();
        yield return Step5();
        yield return Step6();
        yield return Step7();
        yield return Step8();
        yield return Step9();
        yield return End();
    }
    public IEnumerator Intro()
    {
        // The CPU is stopped here and started again in Step7.
        CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>().StopCpu();
        // Any language other than en gets the Spanish text, here and in every later step.
        var title = GameManager.Instance.SavedData.language == "en" ? "Welcome to tutorial mode" : "Bienvenido al modo tutorial";
        var content = GameManager.Instance.SavedData.language == "en" ? "Lets prove your skills." : "Vamos a comprobar tus habilidades.";
        ShowCenterPanel(title, content);
        yield return new WaitForSeconds(3);
        CloseCenterPanel();
    }

    public IEnumerator Step1()
    {
        leftTap.SetActive(true);
        title = GameManager.Instance.SavedData.language == "en" ? "Step 1: Movement." : "  Paso 1: Movimiento.";
        content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " left area" + endColor + " of screen to move player.\n" + redColor + "(Hold Tap)" + endColor) : 
            ("Utiliza el" + redColor + " area de la izquierda" + endColor + " para mover al jugador.\n" + redColor + "(Manten pulsado)" + endColor);

        ShowCenterPanel(title, content);
        // Any joystick activation passes this step, since only the image's enabled flag is
        // checked.
        yield return new WaitUntil(() => joystickImage.enabled);
        CloseCenterPanel();
        leftTap.SetActive(false);

    }


    public IEnumerator Step2()
    {
        rightTap.SetActive(true);
        jabs = 0;
        ShowCenterPanel(title, content);
        // Polled every 0.2 s; the count is rebuilt each pass, e.g. "Current jabs: (1/2)" after one
        // jab.
        while (jabs < 2)
        {
            title = GameManager.Instance.SavedData.language == "en" ? "Step 2: Launch 2 Jabs." : "Paso 2: Lanza 2 golpes directos.";
            content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to hit the enemy.\n" + redColor + "(Tap Screen)" + endColor) + "\n" + " Current jabs: (" + jabs + "/2)" :
            ("Utiliza el" + redColor + " area de la derecha" + endColor + " para golpear al enemigo.\n" + redColor + " (Pulsa la pantalla)" + endColor) + " \n" + " Golpes directos actuales: (" + jabs + "/2)";

            RefreshPanel(title, content);
            yield return new WaitForSeconds(0.2f);
        }
        CloseCenterPanel();
        rightTap.SetActive(false);

    }

    public IEnumerator Step3()
    {
        swipeRight.SetActive(true);
        leftCrochettes = 0;
        ShowCenterPanel(title, content);
        // Same polling pattern as Step2, counting leftCrochettes while the swipe-right hint is
        // shown.
        while (leftCrochettes < 2)
        {
            title = GameManager.Instance.SavedData.language == "en" ? "Step 3: Launch 2 Left Crochettes." : "Paso 3: Lanza 2 Crochettes izquierdos.";
            content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to hit the enemy.\n" + redColor + " (Swipe right)" + endColor) + " \n" + " Current left crochettes: (" + leftCrochettes + "/2)" :
            ("Utiliza el" + redColor + " area de la derecha" + endColor + " para golpear al enemigo.\n" + redColor + "(Desliza hacia la derecha)" + endColor) + "\n" + " Crochettes izquierdos actuales : (" + leftCrochettes + "/2)";
            RefreshPanel(title, content);
            yield return new WaitForSeconds(0.2f);
        }

        CloseCenterPanel();
        swipeRight.SetActive(false);
    }


    public IEnumerator Step4()
    {
        swipeLeft.SetActive(true);
        rightCrochettes = 0;
        ShowCenterPanel(title, content);
        // Same pattern, counting rightCrochettes while the swipe-left hint is shown.
        while (rightCrochettes < 2)
        {
            title = GameManager.Instance.SavedData.language == "en" ? "Step 4: Launch 2 Right Crochettes." : "Paso 4: Lanza 2 Crochettes derechos.";
            content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to hit the enemy.\n" + redColor + "(Swipe left)" + endColor) + " \n" + " Current right crochettes: (" + rightCrochettes + "/2)" :
            ("Utiliza el " + redColor + "area de la derecha" + endColor + " para golpear al enemigo.\n" + redColor + "(Desliza hacia la izquierda)" + endColor) + " \n" + " Crochettes derechos actuales : (" + rightCrochettes + "/2)";

            RefreshPanel(title, content);
            yield return new WaitForSeconds(0.2f);
        }
        CloseCenterPanel();
        swipeLeft.SetActive(false);
    }


    public IEnumerator Step5()
    {
        swipeUp.SetActive(true);
        uppercuts = 0;
        ShowCenterPanel(title, content);
        // Same pattern for uppercuts, with the swipe-up hint.
        while (uppercuts < 2)
        {
            title = GameManager.Instance.SavedData.language == "en" ? "Step 5: Launch 2 Uppercuts." : "Paso 5: Lanza 2 Ganchos.";
            content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the " + redColor + "right area" + endColor + " of screen to hit the enemy..\n" + redColor + "(Swipe up)" + endColor) + " \n" + " Current uppercuts: (" + uppercuts + "/2)" :
            ("Utiliza el" + redColor + " area de la derecha" + endColor + " para golpear al enemigo.\n" + redColor + " (Desliza hacia arriba)" + endColor) + " \n" + " Ganchos actuales : (" + uppercuts + "/2)";

            RefreshPanel(title, content);
            yield return new WaitForSeconds(0.2f);
        }
        CloseCenterPanel();
        swipeUp.SetActive(false);
    }

    public IEnumerator Step6()
    {
        doubleTap.SetActive(true);
        // Intro, Steps 6 to 9 and End use locals, so the shared title and content fields keep
        // Step5's text.
        var title = GameManager.Instance.SavedData.language == "en" ? "Step 6: How to block." : "Paso 6: Como bloquear.";
        var content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to carry out combat actions.\n" + redColor + "(Hold 2 fingers)" + endColor) :
            ("Utiliza el" + redColor + " area de la derecha" + endColor + " para realizar acciones de combate.\n" + redColor + " (Mantén 2 dedos)" + endColor);

        ShowCenterPanel(title, content);
        // Reads the player's live IsBlocking state, checked once per frame by WaitUntil.
        yield return new WaitUntil(() => CharacterInstantiator.me.Player.IsBlocking);
        CloseCenterPanel();
        doubleTap.SetActive(false);
    }

    public IEnumerator Step7()
    {
        doubleTap.SetActive(true);
        // The CPU starts here, before the wait for a blocked hit.
        CharacterInstantiator.me.CpuInputs.GetComponent<CPUInputs>().StartCpu();
        blockedHit = false;
        var title = GameManager.Instance.SavedData.language == "en" ? "Step 7: Block an enemy hit." : "Paso 7: Bloquea un golpe del enemigo.";
        var content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to carry out combat actions.\n" + redColor + "(Hold 2 fingers)" + endColor) :
            ("Utiliza el" + redColor + " area de la derecha" + endColor + " para realizar acciones de combate.\n" + redColor + " (Mantén 2 dedos)" + endColor);

        ShowCenterPanel(title, content);
        // blockedHit was just cleared, so only a block after this point completes the step.
        yield return new WaitUntil(() => blockedHit);
        CloseCenterPanel();
        doubleTap.SetActive(false);

    }

    public IEnumerator Step8()
    {
        swipeDown.SetActive(true);
        // Cleared first so an earlier dodge cannot end this step at once.
        dodge = false;
        var title = GameManager.Instance.SavedData.language == "en" ? "Step 8: How to dodge." : "Paso 8: Como esquivar.";
        var content = GameManager.Instance.SavedData.language == "en" ?
            ("Use the" + redColor + " right area" + endColor + " of screen to carry out combat actions.\n" + redColor + " (Swipe down)" + endColor) :
            ("Utiliza el " + redColor + "area de la derecha" + endColor + " para realizar acciones de combate.\n" + redColor + " (Desliza hacia abajo)" + endColor);

        ShowCenterPanel(title, content);
        yield return new WaitUntil(() => dodge);
        CloseCenterPanel();
        swipeDown.SetActive(false);
    }
    public IEnumerator Step9()
    {
        // ko is raised and tapsInKO zeroed here; the step ends only when ko goes back to false.
        ko = true;
        tapsInKO = 0;
        var title = GameManager.Instance.SavedData.language == "en" ? "Step 9: How K.O. works." : "Paso 9: Como funciona el K.O.";
        var content = GameManager.Instance.SavedData.language == "en" ? "Let the enemy hit you" : "Deja que el enemigo te golpee";

        ShowCenterPanel(title, content);

        yield return new WaitUntil(() => ko == false);
        CloseCenterPanel();
    }
    public IEnumerator End()
    {
        var title = GameManager.Instance.SavedData.language == "en" ? "Congratulations !" : "¡ Enhorabuena !";
        var content = GameManager.Instance.SavedData.language == "en" ? "Now you can start fighting !.\n Enjoy it!" : "¡ Ahora puedes empezar a luchar !.\n Disfruta!";
        ShowCenterPanel(title, content);
        yield return new WaitForSeconds(3);
        CloseCenterPanel();
        // Saved before LoadScene so the completed flag persists past the scene change.
        GameManager.Instance.SavedData.isTutorialDone = true;
        GameManager.Instance.SaveGame();
        SceneManager.LoadScene("MainMenu");
    }


}
