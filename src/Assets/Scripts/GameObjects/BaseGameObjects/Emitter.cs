using Assets.Scripts.GameData;
using Assets.Scripts.Shared;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// Level data for an emitter: what it spawns.
    /// </summary>
    public class EmitterInfo
    {
        public EmitterInfo(SpawnSettings spawnSettings)
        {
            SpawnSettings = spawnSettings;
        }

        public SpawnSettings SpawnSettings { get; set; }
    }

    /// <summary>
    /// Obstacle that spawns new pieces, by its own spawn settings, into the empty cell below it.
    /// A new piece starts inside the emitter and stays hidden until it has moved out.
    /// </summary>
    public class Emitter : Obstacle
    {
        public SpawnSettings SpawnSettings { get; private set; }

        public override void Initialize(object info)
        {
            // Expects an EmitterInfo; any other object leaves the cast null and the next line
            // throws.
            SpawnSettings = (info as EmitterInfo).SpawnSettings;
        }

        public void ObserveObjectMoving(BaseGameObject newObject)
        {
            newObject.Visible = false;
            newObject.Changed += ObservedObjectOnChanged;
        }

        private void ObservedObjectOnChanged(object sender, EventArgsSimple e)
        {
            if (e.Info == "Move To Position End")
            {
                var movedObject = (BaseGameObject)sender;
                movedObject.Changed -= ObservedObjectOnChanged;
                movedObject.Visible = true;
            }
        }
    }
}
