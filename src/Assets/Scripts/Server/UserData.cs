/*
 * Holds a user's id and name, and writes them to or reads them from a JSON object whose "id" and
 * "name" fields carry the two strings.
 */
using Assets.Scripts.Interfaces;

namespace Assets.Scripts.Server
{
    /// <summary>
    /// Class for storing user info.
    /// </summary>
    public class UserData : IJSONSupported
    {        
        private const string JSONStringId = "id";
        private const string JSONStringName = "name";

        /// <summary>
        /// Leaves both properties null until InitFromJSON sets them.
        /// </summary>
        public UserData() : this(null, null)
        {            
        }

        public UserData(string id, string firstName)
        {
            Id = id;
            Name = firstName;
        }

        public string Id { get; private set; }
        public string Name { get; private set; }

        public JSONObject ConvertToJSON()
        {
            JSONObject userJson = new JSONObject();
            userJson.AddField(JSONStringId, Id);
            userJson.AddField(JSONStringName, Name);
            return userJson;
        }

        public bool InitFromJSON(JSONObject obj)
        {
            // Takes each field's string value, and the method then returns true whatever was read.
            Id = obj[JSONStringId].str;
            Name = obj[JSONStringName].str;

            return true;
        }
    }
}
