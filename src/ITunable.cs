/*
 * Exposes a single call, TuneEffect, which takes no input and returns nothing.
 */
using UnityEngine;

public interface ITunable {

	void TuneEffect ();
}
