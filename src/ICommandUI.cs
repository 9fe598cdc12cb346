/*
 * UI command that reports whether it can run and then runs through Execute.
 */
using UnityEngine;

public interface ICommandUI {

	bool CanExecute();

	void Execute();
}
