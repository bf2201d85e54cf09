using UnityEngine;

public class ShowInAppleDevices : MonoBehaviour
{
    void Start()
    {
        //Check if the platform is running ios.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            gameObject.SetActive(false);
        }
    }
}
