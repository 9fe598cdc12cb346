/*
 * Declares conversion of an object to and from a JSONObject, with InitFromJSON reporting its
 * outcome as a bool.
 */
namespace Assets.Scripts.Interfaces
{
    public interface IJSONSupported
    {        
        JSONObject ConvertToJSON();

        bool InitFromJSON(JSONObject obj);
    }
}
