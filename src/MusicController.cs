/*
 * Keeps one music object alive across scene loads, and destroys any later copy in Awake.
 */
using UnityEngine;

public class MusicController : MonoBehaviour {
    private static MusicController instance = null;

    private void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        } 
        instance = this;
        DontDestroyOnLoad(transform.gameObject);
    }
}
