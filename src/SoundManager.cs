using UnityEngine;

/// <summary>
/// Plays the sound effects kept in Resources under Sounds/.
/// </summary>
public static class SoundManager {
	public static void PlaySFX(string name) {
		AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/" + name), Vector3.zero);
	}
}
