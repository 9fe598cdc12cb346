/// <summary>
/// Input source whose input can be frozen through a settable flag and torn down through
/// DestroyInstance.
/// </summary>
public interface IInput {

    bool IsFreezeInput {
        get;
        set;
    }

    void DestroyInstance();
}
