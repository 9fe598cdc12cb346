/*
 * Declares Init, Subscribe and Unsubscribe calls for map components.
 */
namespace Assets.Scripts.Map.Interface
{
    public interface ISubscribe
    {
        void Init();
        void Subscribe();
        void Unsubscribe();
    }
}
