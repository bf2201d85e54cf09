/*
 * Game buttons open the Android list's link at the button's index; an index past the array's end
 * throws. Back returns to the main screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGamesScreen : BaseScreen{

    [SerializeField]
    string[] androidURL;

    [SerializeField]
    string[] iosURL;
    
    string url;

    public void GamButtonAction(int buttonIndex){
        url = androidURL[buttonIndex];
        Application.OpenURL(url);
    }

    public void BackButtonAction(){
        ScreenManager.Instance.ShowScreen<MainScreen>();
    }
}
