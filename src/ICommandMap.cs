/// <summary>
/// Command contract with two guard checks, CanExecute and CanExecuteLevel, alongside Execute.
/// </summary>
public interface ICommandMap {

    bool CanExecute();

    bool CanExecuteLevel();

    void Execute();
}
