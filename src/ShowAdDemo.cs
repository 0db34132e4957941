/*
 * Caches the UserRegistrationManager singleton when enabled and offers an empty Display method.
 */
using UnityEngine;
using MivoNor.Utils;

public class ShowAdDemo : MonoBehaviour
{
	private UserRegistrationManager m_UserRegistrationManager;

    private void OnEnable ()
    {
		m_UserRegistrationManager = MonoSingleton<UserRegistrationManager>.Instance;
    }

    public void Display ()
	{
	}
}
