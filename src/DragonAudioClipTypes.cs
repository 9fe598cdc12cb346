/*
 * Identifiers for dragon sound clips: attack, click, damage and destroy.
 */
using UnityEngine;

public enum DragonAudioClipTypes {
	DragonClipID_Attack,
	DragonClipID_Click,
	DragonClipID_Damage,
	DragonClipID_Destroy
}
