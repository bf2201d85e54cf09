/*
 * Button handlers that put the identity manager into authenticated or guest mode and then load the
 * scene named in nextSceneName; initialization runs before the scene switch starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IdentityModeSelector : MonoBehaviour
{
	public string nextSceneName;

	public void OnAuthenticatedClick()
	{
		IberianSystem.IdentityManager.Instance.InitializeAsAuthenticated();
		LoadNextScene();
	}

	public void OnGuestClick()
	{
		IberianSystem.IdentityManager.Instance.InitializeAsGuest();
		LoadNextScene();
	}

	private void LoadNextScene()
	{
		SceneManager.LoadScene(nextSceneName);
	}
}
